namespace NationalInstruments.Hmi.Core.Services
{
    /// <summary>
    /// An item that sorts by weight: heavier items follow lighter ones.
    /// </summary>
    public interface IWeightedItem
    {
        double Weight { get; }
    }
}
