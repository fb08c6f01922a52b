// An item of a CollectionBase, found by its name
public interface ICollectionItem
{
    string Name { get; set; }
}
