/*
 * Queues a register or unregister request for a single tag name against the runtime ITagService,
 * and merges pending requests through Condense before running. Condense folds a later action into
 * this one by rewriting ActionType and the two tag names in place. A request that meets its
 * reverse becomes a NoAction, and differing names become a Rebind that unregisters one tag and
 * registers another. RunActionAsync performs the remaining work and reports it as (type,
 * unregistered name, registered name), or reports a failure with a tag name.
 */
using System;
using System.Threading.Tasks;
using NationalInstruments.CBSCommon;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Services;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Represents an action that needs to be accomplished that deals 
    /// in registering or unregistering a tag.
    /// </summary>
    public class TagRegistrationAction : ICondensableAction
    {
        #region Constructors

        /// <summary>
        /// Constructor for registration with tag strings
        /// </summary>
        /// <param name="host">Composition Host</param>
        /// <param name="actionType">Registration Action Type.</param>
        /// <param name="tagName">Tag Name to register.</param>
        /// <param name="callback">Callback associated with the tag.</param>
        /// <param name="registrationCompleteDelegate">Delegate called when registration complete</param>
        /// <param name="errorDelegate">Delegate called on error</param>
        public TagRegistrationAction(ICompositionHost host, TagRegistrationType actionType, string tagName, Action<ITagValue> callback, Action<TagRegistrationType, string, string> registrationCompleteDelegate, Action<Exception, string> errorDelegate)
        {
            // Only the name that matches the action type is stored; the other stays null until
            // Condense sets it.
            Host = host;
            ActionType = actionType;
            if (actionType == TagRegistrationType.RegisterTag)
            {
                RegisterTagName = tagName;
            }
            else if (actionType == TagRegistrationType.UnregisterTag)
            {
                UnregisterTagName = tagName;
            }
            else
            {
                // NoAction and Rebind are not accepted here; they come out of Condense.
                throw new InvalidOperationException("Invalid registration type");
            }

            Callback = callback;
            ActionCompleteDelegate = registrationCompleteDelegate;
            ErrorHandlingDelegate = errorDelegate;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Condenses the actions to perform.
        /// </summary>
        /// <param name="nextAction">Next Action to perform.</param>
        /// <returns>A condensed action.</returns>
        public ICondensableAction Condense(ICondensableAction nextAction)
        {
            // A null argument, or any action that is not a tag action, throws instead of being
            // merged.
            TagRegistrationAction otherAction = nextAction as TagRegistrationAction;
            if (otherAction == null)
            {
                throw new InvalidOperationException("Invalid type to condense action with");
            }

            // The merged action runs with this action's Callback, so both actions are expected to
            // carry the same one.
            Log.AssertAreEqual(otherAction.Callback, Callback, "Callbacks don't match");

            // Unlike StreamRegistrationAction.Condense, the outer switch here is on the later
            // action's type and the inner one on this action's type, and no pairing of types
            // throws.
            switch (otherAction.ActionType)
            {
                case TagRegistrationType.RegisterTag:
                    switch (ActionType)
                    {
                        case TagRegistrationType.RegisterTag:
                            // Two registrations keep only the later tag name.
                            RegisterTagName = otherAction.RegisterTagName;
                            break;
                        case TagRegistrationType.UnregisterTag:

                            // This action can only be condensed if the tags are the same
                            if (UnregisterTagName == otherAction.RegisterTagName)
                            {
                                // Unregister "a" followed by Register "a" cancels to NoAction with
                                // both names emptied. Names are compared with ==, so the match is
                                // ordinal and case-sensitive.
                                RegisterTagName = string.Empty;
                                UnregisterTagName = string.Empty;
                                ActionType = TagRegistrationType.NoAction;
                            }
                            else
                            {
                                // Unregister "a" followed by Register "b" becomes a Rebind that
                                // unregisters "a" and then registers "b".
                                RegisterTagName = otherAction.RegisterTagName;
                                ActionType = TagRegistrationType.Rebind;
                            }

                            break;
                        case TagRegistrationType.NoAction:
                            // A no-op gives way: the later action is returned in place of this
                            // one.
                            return otherAction;
                        case TagRegistrationType.Rebind:
                            RegisterTagName = otherAction.RegisterTagName;
                            break;
                    }

                    break;
                case TagRegistrationType.UnregisterTag:
                    switch (ActionType)
                    {
                        case TagRegistrationType.RegisterTag:

                            // This action can only be condensed if the tags are the same
                            if (RegisterTagName == otherAction.UnregisterTagName)
                            {
                                RegisterTagName = string.Empty;
                                UnregisterTagName = string.Empty;
                                ActionType = TagRegistrationType.NoAction;
                            }
                            else
                            {
                                // Register "a" followed by Unregister "b" becomes a Rebind, and
                                // running it unregisters "b" before registering "a".
                                UnregisterTagName = otherAction.UnregisterTagName;
                                ActionType = TagRegistrationType.Rebind;
                            }

                            break;
                        case TagRegistrationType.UnregisterTag:
                            // Repeated unregistrations keep the earlier action, after checking
                            // through Log that the names match.
                            Log.Assert(UnregisterTagName == otherAction.UnregisterTagName, "Invalid unregistration operation");
                            break;
                        case TagRegistrationType.NoAction:
                            return otherAction;
                        case TagRegistrationType.Rebind:
                            // A rebind from "a" to "b" followed by Unregister "b" reduces to
                            // Unregister "a". If the later name is different, this action is left
                            // as it was.
                            if (RegisterTagName == otherAction.UnregisterTagName)
                            {
                                RegisterTagName = string.Empty;
                                ActionType = TagRegistrationType.UnregisterTag;
                            }

                            break;
                    }

                    break;
                case TagRegistrationType.Rebind:
                    switch (ActionType)
                    {
                        case TagRegistrationType.RegisterTag:
                            // When a rebind follows a registration, only its target name is kept;
                            // its unregister name is not copied.
                            RegisterTagName = otherAction.RegisterTagName;
                            break;
                        case TagRegistrationType.UnregisterTag:
                            // When a rebind follows an unregistration, only the unregistration
                            // remains: the register name is cleared and the later action's names
                            // are not taken.
                            ActionType = TagRegistrationType.UnregisterTag;
                            RegisterTagName = string.Empty;
                            break;
                        case TagRegistrationType.NoAction:
                            return nextAction;
                        case TagRegistrationType.Rebind:
                            // Rebinding "a" to "b" and then "b" back to "a" cancels out. Any other
                            // pair keeps this action's original unregister name and takes the
                            // later target, so "a" to "b" then "b" to "c" becomes "a" to "c".
                            if (UnregisterTagName == otherAction.RegisterTagName && RegisterTagName == otherAction.UnregisterTagName)
                            {
                                RegisterTagName = string.Empty;
                                UnregisterTagName = string.Empty;
                                ActionType = TagRegistrationType.NoAction;
                            }
                            else
                            {
                                RegisterTagName = otherAction.RegisterTagName;
                            }

                            break;
                    }

                    break;
                case TagRegistrationType.NoAction:
                    // A later no-op leaves this action unchanged.
                    break;
            }

            return this;
        }

        /// <summary>
        /// Asynchronously executes the action.
        /// </summary>
        public async Task RunActionAsync()
        {
            // When the host is disposed or has no tag service, nothing runs and no delegate is
            // called.
            if (Host.IsDisposed == false)
            {
                ITagService tagService = Host.GetRunTimeService<ITagService>();
                if (tagService != null)
                {
                    switch (ActionType)
                    {
                        case TagRegistrationType.NoAction:
                            break;
                        case TagRegistrationType.RegisterTag:
                            try
                            {
                                await tagService.RegisterTagAsync(RegisterTagName, Callback);
                                // The completion delegate receives the action type plus the
                                // unregistered and registered names, with string.Empty for
                                // whichever side the action did not touch.
                                ActionCompleteDelegate.Invoke(ActionType, string.Empty, RegisterTagName);
                            }
                            catch (Exception e) when (e.ShouldExceptionBeCaught())
                            {
                                ErrorHandlingDelegate.Invoke(e, RegisterTagName);
                            }

                            break;
                        case TagRegistrationType.UnregisterTag:
                            try
                            {
                                await tagService.UnregisterTagAsync(UnregisterTagName, Callback);
                                ActionCompleteDelegate.Invoke(ActionType, UnregisterTagName, string.Empty);
                            }
                            catch (Exception e) when (e.ShouldExceptionBeCaught())
                            {
                                ErrorHandlingDelegate.Invoke(e, UnregisterTagName);
                            }

                            break;
                        case TagRegistrationType.Rebind:
                            try
                            {
                                // Both steps share one try. A caught failure while unregistering
                                // skips the registration, and any caught failure is reported with
                                // UnregisterTagName, even when registering was the step that
                                // threw.
                                await tagService.UnregisterTagAsync(UnregisterTagName, Callback);
                                await tagService.RegisterTagAsync(RegisterTagName, Callback);
                                ActionCompleteDelegate.Invoke(ActionType, UnregisterTagName, RegisterTagName);
                            }
                            catch (Exception e) when (e.ShouldExceptionBeCaught())
                            {
                                ErrorHandlingDelegate.Invoke(e, UnregisterTagName);
                            }

                            break;
                    }
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the action type to execute.
        /// </summary>
        internal TagRegistrationType ActionType { get; set; }

        /// <summary>
        /// Gets or sets the string representation of the tag to register.
        /// </summary>
        internal string RegisterTagName { get; set; }

        /// <summary>
        /// Gets or sets the string representation of the tag to unregister.
        /// </summary>
        internal string UnregisterTagName { get; set; }

        /// <summary>
        /// Gets or sets the callback receiving tag values.
        /// </summary>
        internal Action<ITagValue> Callback { get; set; }

        /// <summary>
        /// Composition host that supplies the ITagService; its IsDisposed flag decides whether
        /// RunActionAsync does anything.
        /// </summary>
        internal ICompositionHost Host { get; set; }

        /// <summary>
        /// Called with the caught exception and a tag name; for a Rebind this is always the
        /// unregistered name.
        /// </summary>
        internal Action<Exception, string> ErrorHandlingDelegate { get; set; }

        /// <summary>
        /// Called after a successful run with the action type, the unregistered name and the
        /// registered name.
        /// </summary>
        internal Action<TagRegistrationType, string, string> ActionCompleteDelegate { get; set; }

        #endregion
    }
}
