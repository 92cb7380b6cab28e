/*
 * Holds display settings (video size, color depth, fullscreen) and reads and writes them as text,
 * one Key=Value line per setting. Subclasses can add keys by overriding LoadSetting and
 * SaveSettings. Load and Save close the stream they are given, so each stream serves a single
 * call.
 */
using System;

namespace CRUISE.Configure {
    public class Settings {
        /// <summary>
        /// Default 800 by 600; the VideoWidth and VideoHeight keys each replace one part of it.
        /// </summary>
        private VideoMode _VideoMode = new VideoMode(800, 600);
        public VideoMode VideoMode {
            get { return _VideoMode; }
            set { _VideoMode = value; }
        }
        private int _ColorDepth = 32;
        public int ColorDepth {
            get { return _ColorDepth; }
            set { _ColorDepth = value; }
        }
        private bool _Fullscreen = false;
        public bool Fullscreen {
            get { return _Fullscreen; }
            set { _Fullscreen = value; }
        }
        private VideoMode[] _AvailableVideoModes;
        public VideoMode[] AvailableVideoModes {
            get {return _AvailableVideoModes;}
            set { _AvailableVideoModes = value; }
        }
        private int[] _AvailableColorDepths;
        public int[] AvailableColorDepths {
            get { return _AvailableColorDepths; }
            set { _AvailableColorDepths = value; }
        }
        public void Load(System.IO.StreamReader file) {
            string data;
            while ((data = file.ReadLine()) != null) {
                if (data.Length > 0) {
                    // A line with no '=' makes keyvalue[1] throw IndexOutOfRangeException, and any
                    // text after a second '=' is ignored.
                    string[] keyvalue = data.Split('=');
                    LoadSetting(keyvalue[0], keyvalue[1]);
                }                
            }
            file.Close();
        }
        public void Save(System.IO.StreamWriter file) {
            SaveSettings(file);
            file.Close();
        }
        protected virtual void LoadSetting(string Name, string Value) {
            // Keys match regardless of case, so the FullScreen key written by SaveSettings reads
            // back under "fullscreen". Unknown keys are ignored, and a malformed number or bool
            // makes Parse throw.
            switch (Name.ToLower()) {
                case "videowidth":
                    _VideoMode.Width = int.Parse(Value);
                    break;
                case "videoheight":
                    _VideoMode.Height = int.Parse(Value);
                    break;
                case "colordepth":
                    _ColorDepth = int.Parse(Value);
                    break;
                case "fullscreen":
                    _Fullscreen = bool.Parse(Value);
                    break;
            }
        }
        protected virtual void SaveSettings(System.IO.StreamWriter file) {
            // Writes the same Key=Value form that Load reads. The bool is written as True or
            // False, which bool.Parse accepts.
            file.WriteLine("VideoWidth={0}", _VideoMode.Width);
            file.WriteLine("VideoHeight={0}", _VideoMode.Height);
            file.WriteLine("ColorDepth={0}", _ColorDepth);
            file.WriteLine("FullScreen={0}", _Fullscreen);
        }
    }
}
