using System.IO;

namespace CRUISE.Math3D.Noise.Modules
{
    /// <summary>
    /// A module fed by InputCount source modules, which the caller puts in SourceModules.
    /// </summary>
    public abstract class InputModule : Module
    {
        private Module[] _SourceModules;

        protected abstract int InputCount
        {
            get;
        }

        public InputModule()
        {
            _SourceModules = new Module[InputCount];
        }

        public Module[] SourceModules
        {
            get { return _SourceModules; }
        }

        /// <summary>
        /// Writes each source in turn: a flag telling whether it is set, then the module.
        /// </summary>
        public override void Save(BinaryWriter w)
        {
            base.Save(w);
            foreach (Module source in _SourceModules)
            {
                w.Write(source != null);
                if (source != null)
                    Module.SaveModule(source, w);
            }
        }

        public override void Load(BinaryReader r)
        {
            base.Load(r);
            for (int i = 0; i < _SourceModules.Length; i++)
            {
                if (r.ReadBoolean())
                    _SourceModules[i] = Module.LoadModule(r);
            }
        }
    }
}
