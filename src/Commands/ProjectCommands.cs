/*
 * Declares the top-level project menu command, which serves only as a titled entry that other
 * items can be grouped under.
 */
using System.Runtime.CompilerServices;
using NationalInstruments.Communication.ApplicationFramework;
using NationalInstruments.Core;
using NationalInstruments.Design;
using NationalInstruments.Hmi.Core.Controls.Models;
using NationalInstruments.Hmi.Core.Controls.ViewModels;
using NationalInstruments.Hmi.Core.Resources;
using NationalInstruments.PlatformFramework.Communication;

namespace NationalInstruments.Hmi.Core.Commands
{
	public static class ProjectCommands
	{
		/// <summary>
		/// HandleNoOp gives the command no action when invoked. It carries only a unique id, a
		/// localized title and an ordering weight of 0.4.
		/// </summary>
		public static readonly ICommandEx ProjectMenu = new RelayCommandEx(RelayCommandEx.HandleNoOp)
		{
			UniqueId = "ProjectCommands.Project", 
			LabelTitle = LocalizedStrings.ProjectCommands_ProjectMenu_LabelTitle, 
			Weight = 0.4
		};
	}
}
