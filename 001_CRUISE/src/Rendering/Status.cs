/*
 * Tracks per-frame rendering statistics. FrameStart must run once before the first frame; after
 * that, FrameEnd restarts the frame timer itself. FrameEnd also updates the frames-per-second and
 * triangle counts and checks the memory warning.
 */
using System;
using System.Diagnostics;

namespace CRUISE.Rendering
{
    public class Status
    {
        float _FPS;
        float _FrameTime;
        int _TriangleCount;
        int _GraphicsMemoryTotal;
        /// <summary>
        /// Starts at 1024 while the warning amount starts at 0, so the low-memory event stays
        /// silent until these values are set.
        /// </summary>
        int _GraphicsMemoryFree = 1024;
        int _GraphicsMemoryWarningAmount;
        int framecount;
        int second;
        Stopwatch _Timer = new Stopwatch();
        Stopwatch _FPSTimer = new Stopwatch();

        public Status()
        {
            _FPSTimer.Start();
        }

        #region Properties
        public float FPS
        {
            get { return _FPS; }
            set { _FPS = value; }
        }

        public float FrameTime
        {
            get { return _FrameTime; }
        }

        public int TriangleCount
        {
            get { return _TriangleCount; }
            set { _TriangleCount = value; }
        }

        public int GraphicsMemoryTotal
        {
            get { return _GraphicsMemoryTotal; }
            set { _GraphicsMemoryTotal = value; }
        }

        public int GraphicsMemoryFree
        {
            get { return _GraphicsMemoryFree; }
            set { _GraphicsMemoryFree = value; }
        }

        public int GraphicsMemoryWarningAmount
        {
            get { return _GraphicsMemoryWarningAmount; }
            set { _GraphicsMemoryWarningAmount = value; }
        }
        #endregion

        #region Methods
        public void FrameStart()
        {
            _Timer.Start();
        }

        public void FrameEnd(int triangles)
        {
            framecount++;
            
            // True once the whole seconds elapsed pass the last recorded second. Example: 58 calls
            // during the first second, then a call at 1004 ms, make framecount 59, so FPS becomes
            // 59 and second becomes 1.
            if(second < _FPSTimer.ElapsedMilliseconds / 1000)
            {
                second = (int)_FPSTimer.ElapsedMilliseconds / 1000;
                _FPS = framecount;
                framecount = 0;
            }
            
            _TriangleCount = triangles;
            // The timer is restarted at the end, and FrameStart does not restart a running timer,
            // so FrameTime spans from one FrameEnd to the next.
            _Timer.Stop();
            _FrameTime = (float)_Timer.Elapsed.TotalSeconds;
            _Timer.Reset();
            _Timer.Start();

            // Raised on every FrameEnd while free memory is below the warning amount, with null
            // event args.
            if (_GraphicsMemoryFree < _GraphicsMemoryWarningAmount)
                if(GraphicsMemoryLow != null)
                    GraphicsMemoryLow(this, null);
        }
        #endregion

        public event EventHandler GraphicsMemoryLow;
    }
}
