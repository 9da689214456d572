using NationalInstruments.Core;

namespace NationalInstruments.Hmi.Core.Screen
{
    /// <summary>
    /// Priority groups for different cases
    /// </summary>
    public static class PriorityGroups
    {
        /// <summary>
        /// Error reporting should be one of the top priorities since we have a failure notification.
        /// </summary>
        public static readonly AsyncTaskPriority ErrorReportingPriority = AsyncTaskPriority.Panel;
        /// <summary>
        /// A single screen update means user is interacting with VE and want to see immediate action.
        /// This is in the same level of errors sinc the FailureNotification is high priority as well.
        /// </summary>
        public static readonly AsyncTaskPriority SingleScreenUpdatePriority = AsyncTaskPriority.Panel;
        /// <summary>
        /// Dialog like windows will be higher priority than the rest and we will not update view elements till 
        /// they are closed.
        /// </summary>
        public static readonly AsyncTaskPriority DialogBoxPriority = AsyncTaskPriority.Panel_DataUpdate;
        /// <summary>
        /// Repeating screen update if for VE which is recursively containing other VEs.
        /// </summary>
        public static readonly AsyncTaskPriority RepeatingScreenUpdatePriority = AsyncTaskPriority.Screen;
        /// <summary>
        /// Graph element update.
        /// </summary>
        public static readonly AsyncTaskPriority GraphUpdatePriority = AsyncTaskPriority.Screen;
        /// <summary>
        /// Registration priority
        /// </summary>
        public static readonly AsyncTaskPriority RegistrationPriority = AsyncTaskPriority.Panel;
        /// <summary>
        /// tool windows have the lower priority since user likely does not need an answer immediately from
        /// such a window.
        /// </summary>
        public static readonly AsyncTaskPriority ToolWindowPriority = AsyncTaskPriority.ProtocolStatus;

        /// <summary>
        /// Dispatcher User change update priority for screen.
        /// </summary>
        public static readonly PlatformDispatcherPriority DispatcherUserChangeUpdatePriority = PlatformDispatcherPriority.Send;
        /// <summary>
        /// Dispatcher Single screen update priority for screen.
        /// </summary>
        public static readonly PlatformDispatcherPriority DispatcherSingleScreenUpdatePriority= PlatformDispatcherPriority.Input;
        /// <summary>
        /// Dispatcher Repeating screen update priority for screen.
        /// </summary>
        public static readonly PlatformDispatcherPriority DispatcherRepeatingScreenUpdatePriority = PlatformDispatcherPriority.Input;
        /// <summary>
        /// Dispatcher Graph user update priority for screen.
        /// </summary>
        public static readonly PlatformDispatcherPriority DispatcherGraphUpdatePriority = PlatformDispatcherPriority.Render;
        /// <summary>
        /// Dispatcher Tool Windows update priority for screen.
        /// </summary>
        public static readonly PlatformDispatcherPriority DispatcherToolWindowPriority = PlatformDispatcherPriority.Background;
    }
}
