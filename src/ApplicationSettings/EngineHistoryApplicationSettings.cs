using NationalInstruments.Composition;
using NationalInstruments.Controls;
using NationalInstruments.Core;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Controls.ViewModels;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Envoys;
using NationalInstruments.SourceModel.Persistence;
using System;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace NationalInstruments.Hmi.Core.ApplicationSettings
{
    /// <summary>
    /// EngineHistoryApplicationSettings.
    /// </summary>
    [Export(typeof(EngineHistoryApplicationSettings))]
    [ExposeAttachedProperties(typeof(EngineHistoryApplicationSettings), CoreConstants.ConfigurationBasedSoftwareNamespace)]
    public sealed class EngineHistoryApplicationSettings
    {
        /// <summary>
        /// NaN is the default and means the project holds no value of its own. The getter maps it
        /// to the global preference.
        /// </summary>
        internal static readonly PropertySymbol FullResolutionBufferLengthPropertySymbol = Element.ExposeEnlistedAttachedProperty(
            XName.Get(FullResolutionBufferLengthPropertyName, CoreConstants.ConfigurationBasedSoftwareNamespace),
            PropertySerializers.DoubleSerializer,
            null,
            double.NaN,
            typeof(double),
            PropertySymbolAttributes.AffectsMeasure);

        /// <summary>
        /// The property name of the the full resolution history length.
        /// </summary>
        public const string FullResolutionBufferLengthPropertyName = "HighSpeedGraphBufferLength";

        /// <summary>
        /// Event which notifies subscribers that the <see cref="FullResolutionBufferLengthPropertySymbol" />
        /// has changed.
        /// </summary>
        public event EventHandler<EventArgs> FullResolutionBufferLengthChanged;

        /// <summary>
        /// Within this class, only SetFullResolutionBufferLength raises this event, after its
        /// transaction is committed.
        /// </summary>
        private void OnFullResolutionBufferLengthChanged()
        {
            FullResolutionBufferLengthChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the full resolution history length.
        /// </summary>
        /// <param name="host">The parent element of the graph.</param>
        /// <returns>Returns the full resolution history length.</returns>
        public static double GetFullResolutionBufferLength(ICompositionHost host)
        {
            // A null host or no active project falls back to the global preference, for example 60
            // seconds when that preference was never stored.
            var project = host?.GetSharedExportedValue<IActiveProjectProvider>().ActiveProject;
            if (project == null)
            {
                return FullResolutionHistoryLengthGlobalPreferenceValue;
            }

            // The project property is read under the model read lock.
            using (project.AcquireModelReadLock())
            {
                var localizedBufferLength = (double)project.GetPropertyValue(FullResolutionBufferLengthPropertySymbol);

                // A project that never stored a value reports the global preference rather than
                // NaN.
                return double.IsNaN(localizedBufferLength)
                           ? FullResolutionHistoryLengthGlobalPreferenceValue
                           : localizedBufferLength;
            }
        }

        /// <summary>
        /// Sets the full resolution history length.
        /// </summary>
        /// <param name="host">The parent element of the graph.</param>
        /// <param name="bufferLength">A length of history in seconds of time.</param>
        public static void SetFullResolutionBufferLength(ICompositionHost host, double bufferLength)
        {
            // With no active project there is nothing to store to, so the call returns silently
            // and the global preference is not touched.
            var primaryProject = host?.GetSharedExportedValue<IActiveProjectProvider>().ActiveProject;
            if (primaryProject == null)
            {
                return;
            }

            // Compares against the effective value, including the global fallback. For example,
            // with no project value and a 60-second preference, setting 60 writes nothing. NaN
            // never compares equal, so passing NaN always writes, and the project then reads back
            // the global preference.
            var currentFullResolutionBufferLength = GetFullResolutionBufferLength(host);
            if (currentFullResolutionBufferLength == bufferLength)
            {
                return;
            }

            // The old and new values are enlisted before the property is set, so the change is
            // recorded in the project's transaction.
            using (var transaction = primaryProject.TransactionManager.BeginTransaction("Update HighSpeedGraphBufferLength", TransactionPurpose.User))
            {
                primaryProject.TransactionRecruiter.EnlistPropertyItem(primaryProject, FullResolutionBufferLengthPropertyName, currentFullResolutionBufferLength, bufferLength, null, TransactionHints.Visual);

                primaryProject.SetPropertyValue(FullResolutionBufferLengthPropertySymbol, bufferLength);
                transaction.CommitAndDiscardUnsafely();
            }

            // Listeners are notified after the transaction block ends, so they read the new value.
            // The event is raised on the shared exported instance, so subscribers must attach to
            // that same instance.
            host.GetSharedExportedValue<EngineHistoryApplicationSettings>().OnFullResolutionBufferLengthChanged();
        }

        internal static readonly PropertySymbol LongTermHistoryLengthPropertySymbol = Element.ExposeEnlistedAttachedProperty(
            XName.Get(LongTermHistoryLengthPropertyName, CoreConstants.ConfigurationBasedSoftwareNamespace),
            PropertySerializers.DoubleSerializer,
            null,
            double.NaN,
            typeof(double),
            PropertySymbolAttributes.AffectsMeasure);

        /// <summary>
        /// The property name of the the long term history length.
        /// </summary>
        public const string LongTermHistoryLengthPropertyName = "LongHistoryGraphBufferLength";

        /// <summary>
        /// Gets the long term history length.
        /// </summary>
        /// <param name="host">The parent element of the graph.</param>
        /// <returns>Returns the long term history length.</returns>
        public static double GetLongTermHistoryLength(ICompositionHost host)
        {
            // Same fallback as the full-resolution getter, but the default here is the long-term
            // preference, one hour unless stored otherwise.
            var project = host?.GetSharedExportedValue<IActiveProjectProvider>().ActiveProject;
            if (project == null)
            {
                return LongTermHistoryLengthGlobalPreferenceValue;
            }

            using (project.AcquireModelReadLock())
            {
                var localizedBufferLength = (double)project.GetPropertyValue(LongTermHistoryLengthPropertySymbol);

                return double.IsNaN(localizedBufferLength)
                           ? LongTermHistoryLengthGlobalPreferenceValue
                           : localizedBufferLength;
            }
        }

        /// <summary>
        /// Sets the long term history length.
        /// </summary>
        /// <param name="host">The parent element of the graph.</param>
        /// <param name="bufferLength">A length of history in seconds of time.</param>
        public static void SetLongTermHistoryLength(ICompositionHost host, double bufferLength)
        {
            var primaryProject = host?.GetSharedExportedValue<IActiveProjectProvider>().ActiveProject;
            if (primaryProject == null)
            {
                return;
            }

            // e.g. with no project value and no stored preference, setting 3600 is a no-op because
            // the effective value is already 3600.
            var currentLongTermHistoryLength = GetLongTermHistoryLength(host);
            if (currentLongTermHistoryLength == bufferLength)
            {
                return;
            }

            using (var transaction = primaryProject.TransactionManager.BeginTransaction("Update LongHistoryGraphBufferLength", TransactionPurpose.User))
            {
                primaryProject.TransactionRecruiter.EnlistPropertyItem(primaryProject, LongTermHistoryLengthPropertyName, currentLongTermHistoryLength, bufferLength, null, TransactionHints.Visual);

                primaryProject.SetPropertyValue(LongTermHistoryLengthPropertySymbol, bufferLength);
                transaction.CommitAndDiscardUnsafely();
            }
        }

        internal static readonly PropertySymbol LongTermHistoryBufferResolutionPropertySymbol = Element.ExposeEnlistedAttachedProperty(
            XName.Get(LongTermHistoryResolutionPropertyName, CoreConstants.ConfigurationBasedSoftwareNamespace),
            PropertySerializers.DoubleSerializer,
            null,
            double.NaN,
            typeof(double),
            PropertySymbolAttributes.AffectsMeasure);

        /// <summary>
        /// The property name of the the long term history length buffer resolution.
        /// </summary>
        public const string LongTermHistoryResolutionPropertyName = "LongHistoryGraphBufferResolution";

        /// <summary>
        /// Gets the current terms long history resolution.
        /// </summary>
        /// <param name="host">The parent element of the graph.</param>
        /// <returns>Returns the long term history buffer resolution.</returns>
        public static double GetTermLongHistoryResolution(ICompositionHost host)
        {
            var project = host?.GetSharedExportedValue<IActiveProjectProvider>().ActiveProject;
            if (project == null)
            {
                return LongHistoryLengthResolutionGlobalPreferenceValue;
            }

            using (project.AcquireModelReadLock())
            {
                // Resolution follows the same convention as the lengths: NaN means unset and falls
                // back to the global preference.
                var localizedBufferLength = (double)project.GetPropertyValue(LongTermHistoryBufferResolutionPropertySymbol);

                return double.IsNaN(localizedBufferLength)
                           ? LongHistoryLengthResolutionGlobalPreferenceValue
                           : localizedBufferLength;
            }
        }

        /// <summary>
        /// Sets the long term history length buffer resolution.
        /// </summary>
        /// <param name="host">The parent element of the graph.</param>
        /// <param name="resolution">The resolution of the long term history.</param>
        public static void SetLongTermHistoryResolution(ICompositionHost host, double resolution)
        {
            var primaryProject = host?.GetSharedExportedValue<IActiveProjectProvider>().ActiveProject;
            if (primaryProject == null)
            {
                return;
            }

            // e.g. with no project value and no stored preference, setting 1.0 is a no-op.
            var currentLongTermHistoryBufferResolution = GetTermLongHistoryResolution(host);
            if (currentLongTermHistoryBufferResolution == resolution)
            {
                return;
            }

            using (var transaction = primaryProject.TransactionManager.BeginTransaction("Update LongHistoryGraphBufferResolution", TransactionPurpose.User))
            {
                primaryProject.TransactionRecruiter.EnlistPropertyItem(primaryProject, LongTermHistoryResolutionPropertyName, currentLongTermHistoryBufferResolution, resolution, null, TransactionHints.Visual);

                primaryProject.SetPropertyValue(LongTermHistoryBufferResolutionPropertySymbol, resolution);
                transaction.CommitAndDiscardUnsafely();
            }
        }

        /// <summary>
        /// The full resolution history length preference.
        /// </summary>
        public static double FullResolutionHistoryLengthGlobalPreferenceValue
        {
            get
            {
                // Global preferences are keyed by axis model type and name. 60.0 seconds applies
                // when none is stored.
                return PreferencesHelper.GetPreference(typeof(HighSpeedGraphAxisModel), FullResolutionBufferLengthPropertyName, 60.0);
            }

            set
            {
                // The old value is read before writing so the usage log receives both the old and
                // the new value.
                var oldValue = FullResolutionHistoryLengthGlobalPreferenceValue;
                PreferencesHelper.SetPreference(typeof(HighSpeedGraphAxisModel), FullResolutionBufferLengthPropertyName, value);
                CeipHelper.CeipLogHighSpeedGraphBufferLengthChanged(oldValue, value);
            }
        }

        private const string FullResolutionHistoryLengthGlobalPreferenceName = FullResolutionBufferLengthPropertyName;

        /// <summary>
        /// The long term history length preference.
        /// </summary>
        public static double LongTermHistoryLengthGlobalPreferenceValue
        {
            // Stored as "LongHistoryLengthBufferLength", which is not the project property name
            // "LongHistoryGraphBufferLength". Defaults to SecondsPerHour, 3600 seconds.
            get { return PreferencesHelper.GetPreference(typeof(LongHistoryLengthGraphAxisModel), LongTermHistoryLengthGlobalPreferenceName, SecondsPerHour); }
            set
            {
                var oldValue = LongTermHistoryLengthGlobalPreferenceValue;
                PreferencesHelper.SetPreference(typeof(LongHistoryLengthGraphAxisModel), LongTermHistoryLengthGlobalPreferenceName, value);
                CeipHelper.CeipLogLongHistoryLengthGraphBufferLengthChanged(oldValue, value);
            }
        }

        /// <summary>
        /// The long term history resolution preference.
        /// </summary>
        public static double LongHistoryLengthResolutionGlobalPreferenceValue
        {
            // Keyed to the same axis model type as the long-term length but under its own name.
            // Defaults to 1.0.
            get { return PreferencesHelper.GetPreference(typeof(LongHistoryLengthGraphAxisModel), LongHistoryLengthBufferResolutionGlobalPreferenceName, 1.0); }
            set
            {
                var oldValue = LongHistoryLengthResolutionGlobalPreferenceValue;
                PreferencesHelper.SetPreference(typeof(LongHistoryLengthGraphAxisModel), LongHistoryLengthBufferResolutionGlobalPreferenceName, value);
                CeipHelper.CeipLogLongHistoryLengthGraphBufferResolutionChanged(oldValue, value);
            }
        }

        /// <summary>
        /// The long term history length preference.
        /// </summary>
        public const string LongTermHistoryLengthGlobalPreferenceName = "LongHistoryLengthBufferLength";

        /// <summary>
        /// The long term history resolution preference.
        /// </summary>
        public const string LongHistoryLengthBufferResolutionGlobalPreferenceName = "LongHistoryLengthBufferResolution";

        /// <summary>
        /// Seconds Per Hour
        /// </summary>
        private const double SecondsPerHour = 3600.0;
    }
}
