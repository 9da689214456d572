// Stand-in for the real-time system's stream services: waveform packets, decimated history and power spectra of the
// simulated channels, computed from their signals over time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments;
using NationalInstruments.Hmi.Core.Controls;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Services;
using NationalInstruments.Hmi.Core.SystemReflection;

namespace Host
{
    /// <summary>
    /// Streams the channels of the active system reflector. Waveform packets carry the samples since the last packet;
    /// a decimated request writes the history window of each channel (min/max per interval, or resampled at a fixed
    /// rate) into the data store it was registered with; a power-spectrum session gets the spectrum of the latest
    /// samples (a plain DFT) instead.
    /// </summary>
    public class SimulatedStreamServices : IStreamService, IDecimatedStreamService, IPowerSpectrumService
    {
        private const int MaximumPoints = 20000;
        private readonly SimulatedTagService _signals;
        private readonly Dictionary<Action<IStreamPacket>, (IList<IStreamItemSpecification> Items, double Last)> _streams = new Dictionary<Action<IStreamPacket>, (IList<IStreamItemSpecification>, double)>();
        private readonly Dictionary<DecimatedStreamRegistrationSession, PowerSpectrumStreamConfiguration> _spectra = new Dictionary<DecimatedStreamRegistrationSession, PowerSpectrumStreamConfiguration>();
        private readonly Timer _timer;
        private int _sessionId;

        public SimulatedStreamServices(SimulatedTagService signals)
        {
            _signals = signals;
            _timer = new Timer(_ => Publish(), null, 100, 100);
        }

        public Task RegisterStreamItemsAsync(IList<IStreamItemSpecification> streamItems, Action<IStreamPacket> callback)
        {
            lock (_streams)
            {
                _streams[callback] = (streamItems, Now);
            }
            return Task.CompletedTask;
        }

        public Task UnregisterStreamItemsAsync(IList<IStreamItemSpecification> streamItems, Action<IStreamPacket> callback)
        {
            lock (_streams)
            {
                _streams.Remove(callback);
            }
            return Task.CompletedTask;
        }

        public Task<DecimatedStreamRegistrationSession> RegisterStreamItemsAsync(DecimatedStreamConfiguration configuration)
        {
            var session = new DecimatedStreamRegistrationSession(Interlocked.Increment(ref _sessionId), configuration);
            session.UpdateRegistration(configuration.StreamItems, configuration.StreamItems.Select(i => i.StreamItem).ToList());
            return Task.FromResult(session);
        }

        public Task UnregisterStreamItemsAsync(DecimatedStreamRegistrationSession session)
        {
            session.UpdateRegistration(new List<IStreamItemSpecification>(), new List<string>());
            return Task.CompletedTask;
        }

        public Task PauseRegistrationAsync(DecimatedStreamRegistrationSession session)
        {
            session.Paused = true;
            return Task.CompletedTask;
        }

        public Task UnpauseRegistrationAsync(DecimatedStreamRegistrationSession session)
        {
            session.Paused = false;
            return Task.CompletedTask;
        }

        public Task UpdateStreamRegistrationAsync(DecimatedStreamRegistrationSession session, DecimatedStreamConfiguration configuration)
        {
            session.UpdateRegistration(configuration.StreamItems, configuration.StreamItems.Select(i => i.StreamItem).ToList(), configuration);
            return Task.CompletedTask;
        }

        /// <summary>Writes each channel's window, or its spectrum, into the session's data store.</summary>
        public Task RequestNewDataAsync(DecimatedStreamRegistrationSession session)
        {
            PowerSpectrumStreamConfiguration spectrum;
            lock (_spectra)
            {
                _spectra.TryGetValue(session, out spectrum);
            }
            var items = session.StreamItems ?? new List<IStreamItemSpecification>();
            var data = items.Select(item => spectrum == null ? Window(item.StreamItem, session) : Spectrum(item.StreamItem, spectrum)).ToList();
            var store = session.DataStore;
            store.PerformBatchUpdate(() =>
            {
                for (int i = 0; i < data.Count && i < store.DataSource.Count; i++)
                {
                    if (store.DataSource[i].TryGetWriteLockedDataView(TimeSpan.FromSeconds(1), out var view))
                    {
                        using (view)
                        {
                            view.Value[0] = data[i].X;
                            view.Value[1] = data[i].Y;
                        }
                    }

                    var channel = items[i].StreamItem;
                    var maximum = data[i].Y.DefaultIfEmpty(double.NaN).Max();
                    if (store is IDecimatedPowerSpectrumDataSource powerSpectrum)
                    {
                        powerSpectrum.SetChannelMaximum(channel, maximum);
                        powerSpectrum.SetChannelFrequencyOfMaximum(channel, data[i].Y.Length == 0 ? double.NaN : data[i].X[Array.IndexOf(data[i].Y, maximum)]);
                    }
                    else if (store is IDecimatedXtDataSource xt)
                    {
                        xt.SetChannelMaximum(channel, maximum);
                        xt.SetChannelMinimum(channel, data[i].Y.DefaultIfEmpty(double.NaN).Min());
                    }
                }
            });
            return Task.CompletedTask;
        }

        public async Task<IPowerSpectrumStreamRegistrationSession> RegisterStreamItemsAsync(PowerSpectrumStreamConfiguration configuration)
        {
            var session = await RegisterStreamItemsAsync(new DecimatedStreamConfiguration { DataStore = configuration.DataBuffer, StreamItems = configuration.StreamItems });
            lock (_spectra)
            {
                _spectra[session] = configuration;
            }
            return new PowerSpectrumSession(session, configuration);
        }

        public Task UnregisterStreamItemsAsync(IPowerSpectrumStreamRegistrationSession session)
        {
            lock (_spectra)
            {
                _spectra.Remove(session.DecimatedStreamRegistrationSession);
            }
            return UnregisterStreamItemsAsync(session.DecimatedStreamRegistrationSession);
        }

        public Task UpdateStreamRegistrationAsync(IPowerSpectrumStreamRegistrationSession session, IList<IStreamItemSpecification> streamItems)
        {
            session.Configuration.StreamItems = streamItems;
            session.DecimatedStreamRegistrationSession.UpdateRegistration(streamItems, streamItems.Select(i => i.StreamItem).ToList());
            return Task.CompletedTask;
        }

        private static double Now => DateTime.UtcNow.ToDoubleLabVIEWTime();

        /// <summary>Sends each stream registration the samples of its channels since its last packet.</summary>
        private void Publish()
        {
            List<KeyValuePair<Action<IStreamPacket>, (IList<IStreamItemSpecification> Items, double Last)>> streams;
            var now = Now;
            lock (_streams)
            {
                streams = _streams.ToList();
                foreach (var stream in streams)
                {
                    _streams[stream.Key] = (stream.Value.Items, now);
                }
            }
            foreach (var stream in streams)
            {
                var waveforms = stream.Value.Items.Where(i => _signals.Exists(i.StreamItem)).Select(item =>
                {
                    var rate = _signals.SampleRate(item.StreamItem);
                    var first = Math.Ceiling(stream.Value.Last * rate) / rate;
                    var count = Math.Max(0, (int)Math.Floor((now - first) * rate) + 1);
                    var samples = Enumerable.Range(0, count).Select(k => _signals.ValueAt(item.StreamItem, first + k / rate)).ToArray();
                    return (IStreamItemData)new WaveformStreamData(item.StreamItem, samples, first, 1 / rate);
                }).ToList();
                stream.Key(new Packet(waveforms));
            }
        }

        /// <summary>The window of a channel: min and max per interval, resampled at a fixed rate, or every sample.</summary>
        private (double[] X, double[] Y) Window(string channel, DecimatedStreamRegistrationSession session)
        {
            if (!_signals.Exists(channel))
            {
                return (new double[0], new double[0]);
            }
            var configuration = session.Configuration;
            var end = session.Paused && configuration.StartTime > 0 ? configuration.StartTime + configuration.HistoryLength : Now;
            var start = end - configuration.HistoryLength;
            var rate = configuration.ResampleType == ResampleType.FixedRate && configuration.FixedResamplingRate > 0 ? configuration.FixedResamplingRate : _signals.SampleRate(channel);
            var count = (int)Math.Min(MaximumPoints, Math.Max(0, configuration.HistoryLength * rate));
            var times = Enumerable.Range(0, count).Select(k => end - (count - 1 - k) / rate).ToArray();
            var values = times.Select(t => _signals.ValueAt(channel, t)).ToArray();
            if (configuration.ResampleType != ResampleType.MinMax || configuration.MinMaxInterval <= 0)
            {
                return (times, values);
            }
            var x = new List<double>();
            var y = new List<double>();
            foreach (var bucket in Enumerable.Range(0, count).GroupBy(k => Math.Floor((times[k] - start) / configuration.MinMaxInterval)))
            {
                var indices = bucket.ToList();
                var low = indices.OrderBy(k => values[k]).First();
                var high = indices.OrderBy(k => values[k]).Last();
                foreach (var k in new[] { low, high }.Distinct().OrderBy(k => k))
                {
                    x.Add(times[k]);
                    y.Add(values[k]);
                }
            }
            return (x.ToArray(), y.ToArray());
        }

        /// <summary>The amplitude spectrum of a channel's latest samples, windowed, in dB when asked, by a plain DFT.</summary>
        private (double[] X, double[] Y) Spectrum(string channel, PowerSpectrumStreamConfiguration configuration)
        {
            if (!_signals.Exists(channel))
            {
                return (new double[0], new double[0]);
            }
            var rate = _signals.SampleRate(channel);
            var count = (int)Math.Max(8, Math.Min(4096, Math.Round(rate / Math.Max(configuration.FrequencyResolutionParameter, 1e-3))));
            var end = Now;
            var samples = Enumerable.Range(0, count).Select(k => _signals.ValueAt(channel, end - (count - 1 - k) / rate)).ToArray();
            var mean = samples.Average();
            var windowed = samples.Select((v, k) => (v - mean) * (configuration.WindowTypeParameter == WindowType.Hanning ? 0.5 - 0.5 * Math.Cos(2 * Math.PI * k / (count - 1)) : 1.0)).ToArray();
            var bins = count / 2 + 1;
            var frequencies = new double[bins];
            var amplitudes = new double[bins];
            for (int b = 0; b < bins; b++)
            {
                double re = 0, im = 0;
                for (int k = 0; k < count; k++)
                {
                    re += windowed[k] * Math.Cos(2 * Math.PI * b * k / count);
                    im -= windowed[k] * Math.Sin(2 * Math.PI * b * k / count);
                }
                frequencies[b] = b * rate / count;
                var amplitude = 2 * Math.Sqrt(re * re + im * im) / count;
                amplitudes[b] = configuration.DbOnParameter ? 20 * Math.Log10(Math.Max(amplitude, 1e-12)) : amplitude;
            }
            return (frequencies, amplitudes);
        }

        private sealed class Packet : IStreamPacket
        {
            public Packet(IEnumerable<IStreamItemData> data)
            {
                StreamData = data;
            }

            public IEnumerable<IStreamItemData> StreamData { get; }
        }

        private sealed class PowerSpectrumSession : IPowerSpectrumStreamRegistrationSession
        {
            public PowerSpectrumSession(DecimatedStreamRegistrationSession session, PowerSpectrumStreamConfiguration configuration)
            {
                DecimatedStreamRegistrationSession = session;
                Configuration = configuration;
            }

            public DecimatedStreamRegistrationSession DecimatedStreamRegistrationSession { get; }

            public PowerSpectrumStreamConfiguration Configuration { get; }
        }
    }
}
