/*
 * Binds a radial progress bar to a channel by pairing the inherited radial progress bar model with
 * a progress-bar channel helper created in the constructor. Deletion and service lookups go to
 * that helper, so channel behavior lives in the helper while persistence and drawing come from the
 * base model. Instances are built by the XML factory method, which constructs the model first and
 * then calls Initialize with the parsed or cloned information.
 */
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Controls.SourceModel;
using NationalInstruments.Core;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Model of dynamic <see cref="NationalInstruments.Controls.SourceModel.RadialProgressBarModel"/>. The assigned channel determines the behaviors.
    /// </summary>
    [ExposeAttachedProperties(typeof(ProgressBarChannelControlModelImplementation<ChannelRadialProgressBarModel>), CoreConstants.ConfigurationBasedSoftwareNamespace)]
    public class ChannelRadialProgressBarModel : LVRadialProgressBarModel, ICommonConfigurationPaneControl
    {
        /// <summary>
        /// Used as both the saved element name and the factory's registration name, so changing it
        /// renames the element for writing and parsing at once.
        /// </summary>
        private const string ChannelRadialProgressBarModelName = "ChannelRadialProgressBar";

        /// <summary>
        /// Created once per model and never replaced; every channel-related call in this class goes
        /// through it.
        /// </summary>
        private readonly ProgressBarChannelControlModelImplementation<ChannelRadialProgressBarModel> _channelControlModelImplementation;

        /// <summary> Initializes a new instance of <see cref="ChannelRadialProgressBarModel"/></summary>
        protected ChannelRadialProgressBarModel()
        {
            // Built in the constructor with this model as owner, so it already exists when the
            // factory calls Initialize.
            _channelControlModelImplementation = new ProgressBarChannelControlModelImplementation<ChannelRadialProgressBarModel>(this);
        }

        #region Model Metadata

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.Controls.SourceModel.ModelHelpersBase.XmlElementName"]/*'/>
        public override XName XmlElementName => XName.Get(ChannelRadialProgressBarModelName, CoreConstants.ConfigurationBasedSoftwareNamespace);

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.Controls.SourceModel.ModelHelpersBase.ParsableNamespaceVersionCompatibility"]/*'/>
        public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
        {
            get
            {
                // Keeps every compatibility entry the base declares and appends one for the
                // configuration-based namespace at schema version zero, so that namespace is
                // accepted alongside those the base accepts.
                return base.ParsableNamespaceVersionCompatibility.Concat(
                    new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero).ToEnumerable());
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Creates and initializes an instance of <see cref="ChannelRadialProgressBarModel"/>
        /// from information gathered during XML parsing or cloning.
        /// </summary>
        /// <param name="info">The info required to construct and initialize the model.</param>
        /// <returns>An instance of <see cref="ChannelRadialProgressBarModel"/> initialized from an xml element.</returns>
        [XmlParserFactoryMethod(ChannelRadialProgressBarModelName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
        public static ChannelRadialProgressBarModel CreateChannelRadialProgressBarModel(IElementCreateInfo info)
        {
            // The constructor is protected, so outside subclasses this is the only way to get an
            // instance; Initialize then fills it from info.
            var channelRadialProgressBarModel = new ChannelRadialProgressBarModel();
            channelRadialProgressBarModel.Initialize(info);
            return channelRadialProgressBarModel;
        }

        #endregion

        #region UIModel Overrides
        /// <summary>
        /// Gets notified when the model is going to be deleted
        /// </summary>
        protected override void OnDeleting()
        {
            // Hands the deletion notice to the channel helper.
            _channelControlModelImplementation.OnDeleting();
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:System.Object.ToString"]/*'/>
        public override string ToString()
        {
            var label = this.ToPanelControl().Label;
            // With a label the result is its Text; without one it falls back to the base text, so
            // lists can show the user-visible name when there is one.
            return label != null ? label.Text : base.ToString();
        }

        /// <include file='DotNetDoc.xml' path='DotNetDoc/Member[@name="M:NationalInstruments.SourceModel.Element.QueryService``1"]/*'/>
        public override QueryResult<T> QueryService<T>()
        {
            // ISearchable is handled on its own path so the channel helper can adjust an existing
            // search service instead of supplying one.
            if (typeof(T) == typeof(ISearchable))
            {
                // Reuses the first searchable service the base provides and makes a default one
                // for this model only when the base gives none.
                var searchableService = base.QueryService<ISearchable>().FirstOrDefault() ?? new DefaultSearchableService(this);

                // Runs before the service is returned, so each ISearchable request gets the
                // service after the helper's update.
                _channelControlModelImplementation.UpdateISearchable(searchableService);

                return new QueryResult<T>(searchableService as T);

            }

            // For every other service type, the lookup built from the channel helper is tried
            // first.
            var channelResult = QueryResult<T>.FromPair(default(T), _channelControlModelImplementation);

            // Only when that lookup is empty does the base lookup run, so the helper shadows the
            // base for any type it provides.
            return channelResult.Any() ? channelResult : base.QueryService<T>();
        }
        #endregion

        #region ICommonConfigurationPaneControl

        /// <include file="DotNetDoc.xml" path='DotNetDoc/Member[@name="P:NationalInstruments.Hmi.Core.Screen.ICommonConfigurationPaneControl.HasTextContent"]/*'/>
        public virtual bool HasTextContent => false;

        #endregion
    }
}
