// An int kept XOR-ed with a random key in memory
public struct ObsInt
{
    static readonly System.Random _random = new System.Random();

    /// <summary>
    /// The value is stored XOR-ed with the key. Each conversion from int builds a new struct with a
    /// fresh random key.
    /// </summary>
    int _key;
    int _value;

    public ObsInt(int value)
    {
        _key = _random.Next();
        _value = value ^ _key;
    }

    public static implicit operator int(ObsInt value)
    {
        // XOR-ing with the same key restores the value: (v ^ k) ^ k = v.
        return value._value ^ value._key;
    }

    public static implicit operator ObsInt(int value)
    {
        return new ObsInt(value);
    }

    public override string ToString()
    {
        return ((int)this).ToString();
    }
}
