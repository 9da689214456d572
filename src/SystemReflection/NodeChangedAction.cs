namespace NationalInstruments.Hmi.Core.SystemReflection
{
    /// <summary>
    /// What happened to the nodes of a <see cref="NodesChangedBatchedEventArgs"/>.
    /// </summary>
    public enum NodeChangedAction
    {
        Add,

        Remove,

        Change,

        Rename,

        MessageAdded,

        MessageRemoved
    }
}
