namespace CRUISE.Threading
{
    /// <summary>
    /// JobManager runs jobs with the lower value first.
    /// </summary>
    public enum JobPriority
    {
        Normal
    }

    public enum JobRunLength
    {
        Short
    }

    /// <summary>
    /// When JobManager runs a job: "Next" jobs run once, "Every" jobs each frame, before or after
    /// the frame is drawn as named.
    /// </summary>
    public enum JobRunMode
    {
        BeforeNextFrame,
        BeforeEveryFrame,
        AfterNextFrame,
        AfterEveryFrame,
        /// <summary>
        /// JobManager.AddJob keeps no queue for this mode, so a job added with it is not run.
        /// </summary>
        AsyncRenderThread
    }
}
