// Something Util.RandomWeightedChoice can pick by weight
public interface IWeightable
{
    float GetWeight();
}
