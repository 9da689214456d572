/*
 * Event data carrying a changed property's name and, with the two-argument constructor, its
 * previous value; both stay settable after construction.
 */
using System;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
	public class DetailedPropertyChangeEventArgs : EventArgs
	{
		public DetailedPropertyChangeEventArgs(string propertyName)
		{
			PropertyName = propertyName;
		}

		public DetailedPropertyChangeEventArgs(string propertyName, object oldPropertyValue) : this(propertyName)
		{
			OldPropertyValue = oldPropertyValue;
		}

		public string PropertyName { get; set; }
		public object OldPropertyValue { get; set; }
	}
}
