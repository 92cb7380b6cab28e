// Stand-in for the Tao.Cg binding: NVIDIA's Cg runtime is not on these machines, so this keeps
// what it is given (contexts, profiles, program sources) under opaque handles and compiles
// nothing. It holds only the members CRUISE's ShaderManager and Shader call.
using System;
using System.Collections.Generic;

namespace Tao.Cg
{
    public static class Cg
    {
        public const int CG_SOURCE = 4112;

        /// <summary>
        /// A program as it was handed in: its context, source text and profile.
        /// </summary>
        public class Program
        {
            public IntPtr Context;
            public string Source;
            public int Profile;
            public bool Loaded;
        }

        private static int _NextHandle = 1;
        /// <summary>
        /// The live programs by handle, where a test can see what was handed in.
        /// </summary>
        public static Dictionary<IntPtr, Program> Programs = new Dictionary<IntPtr, Program>();
        private static HashSet<IntPtr> _Contexts = new HashSet<IntPtr>();

        private static IntPtr NewHandle()
        {
            return new IntPtr(_NextHandle++);
        }

        public static IntPtr cgCreateContext()
        {
            IntPtr context = NewHandle();
            _Contexts.Add(context);
            return context;
        }

        public static void cgDestroyContext(IntPtr context)
        {
            _Contexts.Remove(context);
            List<IntPtr> owned = new List<IntPtr>();
            foreach (KeyValuePair<IntPtr, Program> pair in Programs)
                if (pair.Value.Context == context)
                    owned.Add(pair.Key);
            foreach (IntPtr program in owned)
                Programs.Remove(program);
        }

        public static IntPtr cgCreateProgram(IntPtr context, int programType, string source, int profile, string entry, string[] args)
        {
            if (!_Contexts.Contains(context))
                return IntPtr.Zero;
            IntPtr handle = NewHandle();
            Programs[handle] = new Program { Context = context, Source = source, Profile = profile };
            return handle;
        }

        public static void cgDestroyProgram(IntPtr program)
        {
            Programs.Remove(program);
        }
    }

    public static class CgGl
    {
        public const int CG_GL_VERTEX = 8;
        public const int CG_GL_FRAGMENT = 9;
        public const int CG_PROFILE_ARBVP1 = 6150;
        public const int CG_PROFILE_ARBFP1 = 7000;

        private static int _BoundProfile;
        private static IntPtr _BoundProgram;

        /// <summary>
        /// The profile last enabled and the program last bound.
        /// </summary>
        public static int BoundProfile
        {
            get { return _BoundProfile; }
        }

        public static IntPtr BoundProgram
        {
            get { return _BoundProgram; }
        }

        public static int cgGLGetLatestProfile(int profileClass)
        {
            return profileClass == CG_GL_VERTEX ? CG_PROFILE_ARBVP1 : CG_PROFILE_ARBFP1;
        }

        public static void cgGLSetOptimalOptions(int profile)
        {
        }

        public static void cgGLLoadProgram(IntPtr program)
        {
            Cg.Programs[program].Loaded = true;
        }

        public static void cgGLEnableProfile(int profile)
        {
            _BoundProfile = profile;
        }

        public static void cgGLBindProgram(IntPtr program)
        {
            _BoundProgram = program;
        }
    }
}
