/*
 * An array viewer model that gets its channel behavior from an
 * ArrayViewerChannelControlModelImplementation created in the constructor and kept for the model's
 * lifetime. Property types, default values, the default channel value, deletion, type changes and
 * service queries go first to that implementation. The base array viewer answers only when the
 * implementation declines. The model is stored under its own XML element name and is built from
 * XML by a registered factory method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.Core;
using NationalInstruments.DataTypes;
using NationalInstruments.DynamicProperties;
using NationalInstruments.Hmi.Core.Screen;
using NationalInstruments.PanelCommon.SourceModel;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
	/// <summary>
	/// The model for an array viewer with attachable channel
	/// </summary>

	[ExposeAttachedProperties(typeof(ChannelControlModelImplementation<ChannelArrayViewerModel>), CoreConstants.ConfigurationBasedSoftwareNamespace)]
	//Need to be derived from array viewer so we can add our tag implementation there.
	public class ChannelArrayViewerModel : ArrayViewerModel, ICommonConfigurationPaneControl
	{
		private readonly ArrayViewerChannelControlModelImplementation _channelControlModelImplementation;

		#region Construction/Initialization

		protected ChannelArrayViewerModel()
		{
			_channelControlModelImplementation = new ArrayViewerChannelControlModelImplementation(this);
		}

		#endregion

		#region IChannelControlModelImplementation Overrides

		public object DefaultChannelValue => _channelControlModelImplementation.DefaultChannelValue;

		#endregion

		#region XML support

		private const string ChannelArrayViewerName = "ChannelArrayViewer";

		public override XName XmlElementName => XName.Get(ChannelArrayViewerName, CoreConstants.ConfigurationBasedSoftwareNamespace);

		public override IEnumerable<ParsableNamespaceVersionCompatibility> ParsableNamespaceVersionCompatibility
		{
			get
			{
				return
					base.ParsableNamespaceVersionCompatibility.Concat(
						new ParsableNamespaceVersionCompatibility(CoreConstants.ConfigurationBasedSoftwareNamespace, NamespaceSchema.VersionZero).ToEnumerable());
			}
		}

		[XmlParserFactoryMethod(ChannelArrayViewerName, CoreConstants.ConfigurationBasedSoftwareNamespace)]
		public static ChannelArrayViewerModel CreateChannelArrayViewerModel(IElementCreateInfo info)
		{
			var model = new ChannelArrayViewerModel();
			model.Initialize(info);
			return model;
		}

		#endregion

		protected override void OnTypeChanged(NIType oldType, NIType newType)
		{
			// The refresh task is not awaited, so this returns before the new value is fetched.
			_channelControlModelImplementation.RequestRefreshValueAsync().IgnoreAwait("OnTypeChanged");
		}


		protected override void OnDeleting()
		{
			_channelControlModelImplementation.OnDeleting();
		}

		public override Type GetPropertyType(PropertySymbol identifier)
		{
			Type result;
			// The implementation returns true and sets result only for properties it owns; for any
			// other property the base lookup answers.
			if (_channelControlModelImplementation.GetPropertyType(identifier, out result))
			{
				return result;
			}
			return base.GetPropertyType(identifier);
		}

		public override object DefaultValue(PropertySymbol identifier)
		{
			object result;
			if (_channelControlModelImplementation.GetDefaultValue(identifier, out result))
			{
				return result;
			}
			return base.DefaultValue(identifier);
		}

		public override string ToString()
		{
			// Falls back to the base text when the label or its text is null.
			return this.ToPanelControl().Label?.Text ?? base.ToString();
		}


		public override QueryResult<T> QueryService<T>()
		{
			// ISearchable takes the first searchable from the base, or a new
			// DefaultSearchableService when there is none. The channel implementation updates it
			// before it is returned, so this branch never yields an empty result.
			if (typeof(T) == typeof(ISearchable))
			{
				var searchable = base.QueryService<ISearchable>().FirstOrDefault();
				if (searchable == null)
				{
					searchable = new DefaultSearchableService(this);
				}

				_channelControlModelImplementation.UpdateISearchable(searchable);
				return new QueryResult<T>(searchable as T);
			}

			// For other service types, a result built from the implementation wins if it has any
			// entry; otherwise the base is queried.
			var controlResult = QueryResult<T>.FromPair(default(T), _channelControlModelImplementation);
			if (controlResult.Any())
			{
				return controlResult;
			}

			return base.QueryService<T>();
		}


		public bool HasTextContent => true;

		public override NationalInstruments.SourceModel.IMergeTarget FindMergeTarget()
		{
			// The merge target is the nearest ancestor that implements IMergeTarget.
			return GetFirstAncestorOfType<NationalInstruments.SourceModel.IMergeTarget>();
		}
	}
}
