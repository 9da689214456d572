/*
 * Queues a register or unregister request for a list of stream items against the runtime
 * IStreamService, and lets pending requests be merged before any of them runs. Condense takes a
 * later action and folds it into this one by rewriting ActionType, the two stream lists and the
 * completion delegate in place. The result is either this action, the later action, a no-op, or a
 * Rebind that unregisters one list and then registers another. RunActionAsync then carries out
 * whatever the merged action holds and reports each outcome through the completion or error
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.CBSCommon;
using NationalInstruments.Composition;
using NationalInstruments.Core;
using NationalInstruments.Hmi.Core.Services;

namespace NationalInstruments.Hmi.Core.Controls.Models
{
    /// <summary>
    /// Represents an action that needs to be accomplished that deals 
    /// in registering or unregistering streams
    /// </summary>
    public class StreamRegistrationAction : ICondensableAction
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="host">Composition host</param>
        /// <param name="actionType">Type of registration performed.</param>
        /// <param name="streams">Streams to register an action on.</param>
        /// <param name="callback">Callback.</param>
        /// <param name="registrationCompleteDelegate">Registration complete delegate.</param>
        /// <param name="errorDelegate">Error delegate.</param>
        public StreamRegistrationAction(ICompositionHost host, StreamRegistrationType actionType, IList<IStreamItemSpecification> streams, Action<IStreamPacket> callback, Action<IList<IStreamItemSpecification>> registrationCompleteDelegate, Action<Exception, IList<IStreamItemSpecification>> errorDelegate)
        {
            // Only the list that matches the action type is stored. The other list stays null
            // until Condense sets it, so a fresh unregister action has a null RegisterStreams and
            // a fresh register action has a null UnregisterStreams.
            Host = host;
            ActionType = actionType;
            if (actionType == StreamRegistrationType.RegisterStreams)
            {
                RegisterStreams = streams;
            }
            else if (actionType == StreamRegistrationType.UnregisterStreams)
            {
                UnregisterStreams = streams;
            }
            else
            {
                // NoAction and Rebind cannot be requested here; those states are produced by
                // Condense.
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
            // A null argument, or any action that is not a stream action, throws instead of being
            // merged.
            StreamRegistrationAction otherAction = nextAction as StreamRegistrationAction;
            if (otherAction == null)
            {
                throw new InvalidOperationException("Invalid type to condense action with");
            }

            // The merged action registers and unregisters with this action's Callback, so both
            // actions are expected to carry the same one.
            Log.AssertAreEqual(otherAction.Callback, Callback, "Callbacks don't match");

            // The outer switch is on this earlier action's type and the inner one on the later
            // action's type. In every branch, a later NoAction or Rebind throws.
            switch (ActionType)
            {
                case StreamRegistrationType.RegisterStreams:
                    switch (otherAction.ActionType)
                    {
                        case StreamRegistrationType.NoAction:
                            throw new InvalidOperationException("Invalid registration type");
                        case StreamRegistrationType.RegisterStreams:
                            // A repeated registration keeps the earlier action, after checking
                            // through Log that the lists match. SequenceEqual is order-sensitive,
                            // so the same items in a different order do not count as equal.
                            Log.Assert(RegisterStreams.SequenceEqual(otherAction.RegisterStreams), "Invalid registration operation");
                            break;
                        case StreamRegistrationType.UnregisterStreams:
                            // This action can only be condensed if the streams are the same
                            if (RegisterStreams.SequenceEqual(otherAction.UnregisterStreams))
                            {
                                // A registration followed by an unregistration of exactly the same
                                // items cancels out: both lists become empty and RunActionAsync
                                // will do nothing.
                                RegisterStreams = new List<IStreamItemSpecification>();
                                UnregisterStreams = new List<IStreamItemSpecification>();
                                ActionType = StreamRegistrationType.NoAction;
                            }
                            else
                            {
                                // since a condense is not possible, we flag this as an error
                                throw new InvalidOperationException("Attempting to unregister streams which were not previously registered.");
                            }

                            break;
                        case StreamRegistrationType.Rebind:
                            throw new InvalidOperationException("Invalid registration type");
                    }

                    break;
                case StreamRegistrationType.UnregisterStreams:
                    switch (otherAction.ActionType)
                    {
                        case StreamRegistrationType.NoAction:
                            throw new InvalidOperationException("Invalid registration type");
                        case StreamRegistrationType.RegisterStreams:
                            // An unregistration followed by a re-registration of the same items
                            // also cancels out to NoAction.
                            if (UnregisterStreams.SequenceEqual(otherAction.RegisterStreams))
                            {
                                RegisterStreams = new List<IStreamItemSpecification>();
                                UnregisterStreams = new List<IStreamItemSpecification>();
                                ActionType = StreamRegistrationType.NoAction;
                            }
                            else
                            {
                                // Worked trace: Unregister [s1] followed by Register [s2] becomes
                                // a Rebind that still unregisters [s1] and now registers [s2]. The
                                // later action's completion delegate replaces this one, so that
                                // delegate receives both lists when the rebind runs.
                                RegisterStreams = otherAction.RegisterStreams;
                                ActionType = StreamRegistrationType.Rebind;
                                ActionCompleteDelegate = otherAction.ActionCompleteDelegate;
                            }

                            break;
                        case StreamRegistrationType.UnregisterStreams:
                            // A repeated unregistration keeps the earlier action, after checking
                            // through Log that the lists match in order.
                            Log.Assert(UnregisterStreams.SequenceEqual(otherAction.UnregisterStreams), "Invalid unregistration operation");
                            break;
                        case StreamRegistrationType.Rebind:
                            throw new InvalidOperationException("Invalid registration type");
                    }

                    break;
                case StreamRegistrationType.Rebind:
                    switch (otherAction.ActionType)
                    {
                        case StreamRegistrationType.UnregisterStreams:
                            // A rebind can only be followed by an unregistration of the items it
                            // is about to register. Continuing the trace, a later Unregister [s2]
                            // turns the Rebind back into a plain Unregister [s1], because
                            // UnregisterStreams was never changed.
                            if (!RegisterStreams.SequenceEqual(otherAction.UnregisterStreams))
                            {
                                // since a condense is not possible, we flag this as an error
                                throw new InvalidOperationException("Attempting to unregister streams which were not previously registered.");
                            }

                            RegisterStreams = new List<IStreamItemSpecification>();
                            ActionType = StreamRegistrationType.UnregisterStreams;
                            break;
                        case StreamRegistrationType.RegisterStreams:
                            // A further registration replaces the rebind's target list. The list
                            // queued for unregistration and this action's completion delegate are
                            // kept.
                            RegisterStreams = otherAction.RegisterStreams;
                            break;
                        case StreamRegistrationType.NoAction:
                            throw new InvalidOperationException("Invalid registration type");
                        case StreamRegistrationType.Rebind:
                            throw new InvalidOperationException("Invalid registration type");
                    }

                    break;
                case StreamRegistrationType.NoAction:
                    switch (otherAction.ActionType)
                    {
                        // A no-op gives way completely: the later action is returned in place of
                        // this one.
                        case StreamRegistrationType.RegisterStreams:
                        case StreamRegistrationType.UnregisterStreams:
                            return nextAction;
                        default:
                            throw new InvalidOperationException("Invalid registration type");
                    }
            }

            // Every branch that neither throws nor returns the later action ends here, with this
            // action changed in place.
            return this;
        }

        /// <summary>
        /// Asynchronously executes the action.
        /// </summary>
        public async Task RunActionAsync()
        {
            // Once the host is disposed, the action does nothing and neither delegate is called.
            if (Host.IsDisposed == false)
            {
                switch (ActionType)
                {
                    case StreamRegistrationType.NoAction:
                        break;
                    case StreamRegistrationType.RegisterStreams:
                        try
                        {
                            // Completion is reported only after the service call finishes. A
                            // caught failure goes to the error delegate with the same list, and
                            // exceptions for which ShouldExceptionBeCaught is false propagate to
                            // the caller awaiting this task.
                            await Host.GetRunTimeService<IStreamService>().RegisterStreamItemsAsync(RegisterStreams, Callback);
                            ActionCompleteDelegate.Invoke(RegisterStreams);
                        }
                        catch (Exception e) when (e.ShouldExceptionBeCaught())
                        {
                            ErrorHandlingDelegate.Invoke(e, RegisterStreams);
                        }

                        break;
                    case StreamRegistrationType.UnregisterStreams:
                        try
                        {
                            await Host.GetRunTimeService<IStreamService>().UnregisterStreamItemsAsync(UnregisterStreams, Callback);
                            ActionCompleteDelegate.Invoke(UnregisterStreams);
                        }
                        catch (Exception e) when (e.ShouldExceptionBeCaught())
                        {
                            ErrorHandlingDelegate.Invoke(e, UnregisterStreams);
                        }

                        break;
                    case StreamRegistrationType.Rebind:
                        try
                        {
                            // A rebind unregisters first and then registers, each step in its own
                            // try. Registration is therefore still attempted after a caught
                            // unregistration failure, and the completion delegate can be called
                            // twice, once with each list.
                            await Host.GetRunTimeService<IStreamService>().UnregisterStreamItemsAsync(UnregisterStreams, Callback);
                            ActionCompleteDelegate.Invoke(UnregisterStreams);
                        }
                        catch (Exception e) when (e.ShouldExceptionBeCaught())
                        {
                            ErrorHandlingDelegate.Invoke(e, UnregisterStreams);
                        }

                        try
                        {
                            await Host.GetRunTimeService<IStreamService>().RegisterStreamItemsAsync(RegisterStreams, Callback);
                            ActionCompleteDelegate.Invoke(RegisterStreams);
                        }
                        catch (Exception e) when (e.ShouldExceptionBeCaught())
                        {
                            ErrorHandlingDelegate.Invoke(e, RegisterStreams);
                        }

                        break;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the action type to execute.
        /// </summary>
        internal StreamRegistrationType ActionType { get; set; }

        /// <summary>
        /// Gets or sets the streams to register.
        /// </summary>
        internal IList<IStreamItemSpecification> RegisterStreams { get; set; }

        /// <summary>
        /// Gets or sets the streams to unregister.
        /// </summary>
        internal IList<IStreamItemSpecification> UnregisterStreams { get; set; }

        /// <summary>
        /// Gets or sets the callback receiving stream packets.
        /// </summary>
        internal Action<IStreamPacket> Callback { get; set; }

        /// <summary>
        /// Composition host that supplies the IStreamService; its IsDisposed flag decides whether
        /// RunActionAsync does anything.
        /// </summary>
        internal ICompositionHost Host { get; set; }

        /// <summary>
        /// Called with the caught exception and the list whose service call failed.
        /// </summary>
        internal Action<Exception, IList<IStreamItemSpecification>> ErrorHandlingDelegate { get; set; }

        /// <summary>
        /// Called with the list whose service call succeeded. Condense may replace it with a later
        /// action's delegate.
        /// </summary>
        internal Action<IList<IStreamItemSpecification>> ActionCompleteDelegate { get; set; }

        #endregion
    }
}
