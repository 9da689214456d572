/*
 * Exports through MEF a context-menu filter for the graph legend and graph tools view-model types;
 * each read of the property builds a new two-element array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using NationalInstruments.Controls.Design;

namespace NationalInstruments.Hmi.Core.Screen
{
	[Export(typeof(IFilterContextMenuControls))]
	public class BaseScreenFilterContextMenuControls : IFilterContextMenuControls
	{
	  public IList<Type> FilteredTypes
		{
			get
			{
				return new Type[]{
					typeof(GraphLegendViewModel),
					typeof(GraphToolsViewModel)
				};
			}
		} 
	}
}
