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
        /// Another name for BeforeEveryFrame: the job is handed to the thread pool each frame and
        /// runs beside the render thread while the frame draws.
        /// </summary>
        AsyncRenderThread = BeforeEveryFrame
    }
}
