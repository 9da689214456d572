// Stand-in for the system reflector that the editor hands in: the channel tree of channels.xml.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.DataTypes;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace Host
{
    /// <summary>
    /// Serves the channels of the system definition in channels.xml beside the program. Every channel can be shown
    /// (the Indicator capability); a writable one can also be set (the Control capability). It also tells a channel's
    /// measurement type, where channels.xml names one.
    /// </summary>
    [Export(typeof(ISystemReflector))]
    [Export(typeof(ICeipReflector))]
    public class ChannelTreeReflector : ISystemReflector, ICeipReflector
    {
        private readonly Dictionary<string, ChannelNode> _channels = new Dictionary<string, ChannelNode>();

        public ChannelTreeReflector() : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "channels.xml"))
        {
        }

        public ChannelTreeReflector(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }

            foreach (var folder in XDocument.Load(path).Root.Elements("Folder"))
            {
                var parent = new ChannelNode((string)folder.Attribute("Name"), null, null, false);
                foreach (var channel in folder.Elements("Channel"))
                {
                    var node = new ChannelNode((string)channel.Attribute("Name"), parent, (string)channel.Attribute("Type"), (bool?)channel.Attribute("Writable") ?? false);
                    node.Add((string)channel.Attribute("Units"), v => new UnitsCapability { Value = v });
                    node.Add((double?)channel.Attribute("Minimum"), v => new ExpectedMinimumCapability { Value = v.Value });
                    node.Add((double?)channel.Attribute("Maximum"), v => new ExpectedMaximumCapability { Value = v.Value });
                    node.Add((double?)channel.Attribute("SampleRate"), v => new SampleRateCapability { Value = v.Value });
                    node.Add(HmiCapabilities.Indicator, c => c);
                    node.Add(node.Writable ? HmiCapabilities.Control : null, c => c);
                    node.SignalFrequency = (double?)channel.Attribute("SignalFrequency") ?? 0.1;
                    node.MeasurementType = (string)channel.Attribute("MeasurementType");
                    node.EnumValues = channel.Elements("Value").Select(v => Tuple.Create((string)v.Attribute("Text"), (double)v.Attribute("Number"))).ToList();
                    parent.Children.Add(node);
                    _channels[node.Name] = node;
                }
            }

            SystemConfigurationExists = true;
        }

        /// <summary>
        /// Never raised in this stub: the channel tree is read once in the constructor and does not
        /// change afterwards.
        /// </summary>
        public event EventHandler<NodesChangedBatchedEventArgs> BatchedSystemConfigurationChanged;

        public bool SystemConfigurationExists { get; }

        public ISystemNode GetNode(string nodeName) => nodeName != null && _channels.TryGetValue(nodeName, out var node) ? node : null;

        public string GetUnits(string nodeName) => GetNode(nodeName).TryGetCapability(out IUnitsCapability units) ? units.Value : string.Empty;

        public string GetDisplayLabel(string nodeName) => GetNode(nodeName)?.UserAlias ?? nodeName;

        public IEnumerable<Tuple<string, double>> GetNodeEnumValues(string nodeName) => ((ChannelNode)GetNode(nodeName))?.EnumValues is var values && values?.Count > 0 ? values : null;

        /// <summary>The frequency, in Hz, of the simulated signal of a channel.</summary>
        public double SignalFrequency(string nodeName) => ((ChannelNode)GetNode(nodeName))?.SignalFrequency ?? 0.1;

        public IEnumerable<ISystemNode> GetNodesWithType(IReadOnlyList<NIType> types) => _channels.Values.Where(c => types.Contains(c.DataType));

        public NIType GetDataType(string nodeName) => ((ChannelNode)GetNode(nodeName))?.DataType;

        public bool NodeExists(string nodeName) => GetNode(nodeName) != null;

        /// <summary>
        /// Any known channel counts as configured; the stub keeps no separate configured state.
        /// </summary>
        public bool IsConfigured(string nodeName) => NodeExists(nodeName);

        /// <summary>
        /// Fixed false: no channel is ever reported as disabled here, though the interface lets a
        /// reflector report a disabled channel.
        /// </summary>
        public bool IsDisabled(string nodeName) => false;

        public bool IsWritable(string nodeName) => ((ChannelNode)GetNode(nodeName))?.Writable ?? false;

        /// <summary>
        /// Fixed false: no channel is ever reported as having an error here, though the interface
        /// lets a reflector report one.
        /// </summary>
        public bool HasError(string nodeName) => false;

        public string GetMeasurementType(string channel) => ((ChannelNode)GetNode(channel))?.MeasurementType;

        private sealed class ChannelNode : ISystemNode
        {
            private readonly List<ICapability> _capabilities = new List<ICapability>();

            public ChannelNode(string name, ISystemNode parent, string type, bool writable)
            {
                Name = UserAlias = name;
                Parent = parent;
                DataType = type == null ? null : (NIType)typeof(NITypes).GetProperty(type).GetValue(null);
                Writable = writable;
            }

            public event EventHandler<NodesChangedBatchedEventArgs> NodeChanged;

            public ISystemNode Parent { get; }

            public IList<ISystemNode> Children { get; } = new List<ISystemNode>();

            public string Name { get; }

            public string UserAlias { get; }

            public NIType DataType { get; }

            public bool Writable { get; }

            public IList<Tuple<string, double>> EnumValues { get; set; }

            public double SignalFrequency { get; set; }

            public string MeasurementType { get; set; }

            public IReadOnlyList<ICapability> SupportedCapabilities => _capabilities;

            public void Add<T>(T value, Func<T, ICapability> create)
            {
                if (value != null)
                {
                    _capabilities.Add(create(value));
                }
            }
        }

        private sealed class UnitsCapability : IUnitsCapability
        {
            public string Value { get; set; }
        }

        private sealed class ExpectedMinimumCapability : IExpectedMinimumCapability
        {
            public double Value { get; set; }
        }

        private sealed class ExpectedMaximumCapability : IExpectedMaximumCapability
        {
            public double Value { get; set; }
        }

        private sealed class SampleRateCapability : ISampleRateCapability
        {
            public double Value { get; set; }
        }
    }
}
