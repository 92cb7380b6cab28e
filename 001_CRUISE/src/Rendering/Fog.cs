using Tao.OpenGl;

namespace CRUISE.Rendering
{
    public class Fog
    {


	    //Wow such hax! I hid the hard to type Gl.GL_LINEAR with a fancy enum I made!
	    //These modes aren't used well, all I do is world-aligned fog, I'll figure it out
	    //later.
	    private FogMode _Mode = FogMode.Linear;
        
	    /// <summary>
	    /// The fog color, default grey.
	    /// </summary>
	    private Color _Color = new Color(0.5f,0.5f,.5f,1.0f);

	    /// <summary>
	    /// The fog density, default 0.35f.
	    /// </summary>
	    private float _Density = 0.35f;

	    /// <summary>
	    /// Fog hint, what mode to blend the fog in, default GL_DONT_CARE.
	    /// </summary>
	    private int _Hint = Gl.GL_DONT_CARE;

	    /// <summary>
	    /// The start of the fog (in units).
	    /// </summary>
	    private float _Start = 1.0f;

	    /// <summary>
	    /// The end of the fog (in units).
	    /// </summary>
	    private float _End = 5.0f;

	    /// <summary>
	    /// The value is passed straight to GL_FOG_MODE, so FogMode members must carry the OpenGL
	    /// fog mode constants.
	    /// </summary>
	    public FogMode Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }
        /// <summary>
        /// Explained above, either returns or sets the fog color.
        /// </summary>
        public Color Color
        {
            get
            {
                return _Color;
            }
	        set
            {
                _Color = value;
            }
        }

        /// <summary>
        /// As explained above.
        /// </summary>
        public float Density
        {
            get
            {
                return _Density;
            }
	        set
            {
                _Density = value;
            }
        }

        /// <summary>
        /// As explained above.
        /// </summary>
        public float Start
        {
            get
            {
                return _Start;
            }
            set
            {
                _Start = value;
            }
        }

        /// <summary>
        /// As explained above.
        /// </summary>
        public float End
        {
            get
            {
                return _End;
            }
            set
            {
                _End = value;
            }
        }

        /// <summary>
        /// Sets up OpenGL states for fogging.
        /// </summary>
        public void Bind()
        {
	        // Every parameter is sent each time: density matters only for the exponential modes
	        // and start/end only for linear, so changing Mode needs no other setup.
	        Gl.glFogi(Gl.GL_FOG_MODE, (int)_Mode);
	        Gl.glFogfv(Gl.GL_FOG_COLOR, _Color.ToArray());
	        Gl.glFogf(Gl.GL_FOG_DENSITY, _Density);
	        Gl.glHint(Gl.GL_FOG_HINT, _Hint);
	        // Linear fog rises from none at Start to full at End. With the defaults 1 and 5, a
	        // fragment at distance 3 gets factor (5-3)/(5-1) = 0.5.
	        Gl.glFogf(Gl.GL_FOG_START, _Start);
	        Gl.glFogf(Gl.GL_FOG_END, _End);
	        Gl.glEnable(Gl.GL_FOG);
        }

        /// <summary>
        /// Disables OpenGL's fog state.
        /// </summary>
        public void UnBind()
        {
	        // Only switches fog off; the parameters set by Bind stay in the OpenGL state.
	        Gl.glDisable(Gl.GL_FOG);
        }
    }
}
