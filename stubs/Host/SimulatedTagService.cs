// Stand-in for the real-time system's tag service: reads, writes and registrations on simulated channels.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments;
using System.Threading.Tasks;
using NationalInstruments.DataTypes;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace Host
{
    /// <summary>
    /// Serves the channels of the active system reflector. A channel that was written keeps the written value; a
    /// numeric channel that was not follows a sine over its expected range, a Boolean one toggles every five seconds.
    /// </summary>
    public class SimulatedTagService : ITagService
    {
        private readonly IRunTimeServiceProvider _provider;
        private readonly Dictionary<string, ITagValue> _written = new Dictionary<string, ITagValue>();
        private readonly Dictionary<string, List<Action<ITagValue>>> _callbacks = new Dictionary<string, List<Action<ITagValue>>>();

        private readonly System.Threading.Timer _timer;

        public SimulatedTagService(IRunTimeServiceProvider provider)
        {
            _provider = provider;
            _timer = new System.Threading.Timer(_ => Publish(), null, 100, 100);
        }

        /// <summary>Sends each registered channel's current value to its callbacks, as the system does ten times a second.</summary>
        private void Publish()
        {
            if (_provider.Status != RunTimeProviderStatus.Connected)
            {
                return;
            }

            List<KeyValuePair<string, List<Action<ITagValue>>>> registrations;
            lock (_written)
            {
                registrations = _callbacks.Select(pair => new KeyValuePair<string, List<Action<ITagValue>>>(pair.Key, pair.Value.ToList())).ToList();
            }

            foreach (var registration in registrations.Where(r => r.Value.Count > 0 && Reflector.NodeExists(r.Key)))
            {
                var value = Read(registration.Key);
                registration.Value.ForEach(callback => callback(value));
            }
        }

        private ISystemReflector Reflector => ((BaseRunTimeServiceProvider)_provider).Host.ActiveSystemReflector();

        public Task<ITagValue> GetTagValueAsync(string tagName) => Task.FromResult(Read(tagName));

        public Task SetTagValueAsync(string tagName, ITagValue value)
        {
            CheckChannel(tagName);
            if (!Reflector.IsWritable(tagName))
            {
                throw new InvalidOperationException($"Channel '{tagName}' is read-only.");
            }

            List<Action<ITagValue>> callbacks;
            lock (_written)
            {
                _written[tagName] = value;
                callbacks = _callbacks.TryGetValue(tagName, out var list) ? new List<Action<ITagValue>>(list) : new List<Action<ITagValue>>();
            }

            callbacks.ForEach(callback => callback(value));
            return Task.CompletedTask;
        }

        public Task RegisterTagAsync(string tagName, Action<ITagValue> callback)
        {
            var value = Read(tagName);
            lock (_written)
            {
                if (!_callbacks.TryGetValue(tagName, out var list))
                {
                    _callbacks[tagName] = list = new List<Action<ITagValue>>();
                }

                list.Add(callback);
            }

            callback(value);
            return Task.CompletedTask;
        }

        public Task UnregisterTagAsync(string tagName, Action<ITagValue> callback)
        {
            lock (_written)
            {
                if (_callbacks.TryGetValue(tagName, out var list))
                {
                    list.Remove(callback);
                }
            }

            return Task.CompletedTask;
        }

        private ITagValue Read(string tagName)
        {
            CheckChannel(tagName);
            lock (_written)
            {
                if (_written.TryGetValue(tagName, out var value))
                {
                    return value;
                }
            }

            var type = Reflector.GetDataType(tagName);
            var now = DateTime.UtcNow.ToDoubleLabVIEWTime();
            if (type == NITypes.String)
            {
                return TagFactory.CreateUnsetTag(NITypes.String);
            }

            if (type == NITypes.Timestamp)
            {
                return TagFactory.CreateTag(now);
            }

            if (type.IsArray())
            {
                // An array channel holds one value a cylinder, each a quarter period behind the one before.
                return TagFactory.CreateTag(Enumerable.Range(0, 4).Select(i => ValueAt(tagName, now - i * 0.25 / SignalFrequency(tagName))).ToArray());
            }

            return type == NITypes.Boolean ? TagFactory.CreateTag((int)ValueAt(tagName, now)) : TagFactory.CreateTag(ValueAt(tagName, now));
        }

        public bool Exists(string channel) => Reflector.NodeExists(channel);

        /// <summary>The channel's sample rate: its capability, else 100 Hz.</summary>
        public double SampleRate(string channel) => Reflector.GetNode(channel).TryGetCapability(out ISampleRateCapability rate) ? rate.Value : 100.0;

        private double SignalFrequency(string channel) => (Reflector as ChannelTreeReflector)?.SignalFrequency(channel) ?? 0.1;

        /// <summary>
        /// The channel's value at a time (seconds since 1904): a Boolean toggles every five seconds, an enumerated channel
        /// steps through its values once a second, a numeric one follows a sine over its expected range at its signal
        /// frequency.
        /// </summary>
        public double ValueAt(string channel, double seconds)
        {
            if (Reflector.GetDataType(channel) == NITypes.Boolean)
            {
                return (long)(seconds / 5) % 2;
            }

            if (Reflector.GetNodeEnumValues(channel) is IEnumerable<Tuple<string, double>> values)
            {
                var all = values.ToList();
                return all[(int)((long)seconds % all.Count)].Item2;
            }

            var node = Reflector.GetNode(channel);
            var minimum = node.TryGetCapability(out IExpectedMinimumCapability min) ? min.Value : 0.0;
            var maximum = node.TryGetCapability(out IExpectedMaximumCapability max) ? max.Value : 1.0;
            return minimum + (maximum - minimum) * (0.5 + 0.5 * Math.Sin(2 * Math.PI * SignalFrequency(channel) * (seconds % 86400)));
        }

        private void CheckChannel(string tagName)
        {
            if (_provider.Status != RunTimeProviderStatus.Connected)
            {
                throw new InvalidOperationException("The real-time system is not connected.");
            }

            if (!Reflector.NodeExists(tagName))
            {
                throw new ArgumentException($"No channel '{tagName}'.", nameof(tagName));
            }
        }
    }
}
