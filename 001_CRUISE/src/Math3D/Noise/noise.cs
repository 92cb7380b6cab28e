/*
 * Wraps one noise module for sampling and file persistence. Load fills the module from a binary
 * file unless some Noise already registered the same ID, and Save writes the module and registers
 * it under its ID if that ID is not cached yet.
 */
using System.IO;
using CRUISE;
using CRUISE.IO;
using CRUISE.Math3D.Noise.Modules;
using System.Collections.Generic;

namespace CRUISE.Math3D.Noise
{
	public class Noise
	{
		/// <summary>
		/// Shared by every Noise instance, so instances loaded with equal IDs hold the same module
		/// object.
		/// </summary>
		private static Dictionary<string, Module> _NoiseCache = new Dictionary<string, Module>();
		private Module _Module;
		public string ID;
		
		public Module Module
		{
			get
			{
				return _Module;
			}

			set
			{
				_Module = value;
			}
		}
		
		public double GetNoise(double x, double y, double z)
		{
			return _Module.GetValue(x, y, z);
		}
		
		public void Load(string id, string filename)
		{
			this.ID = id;
			// On a hit the filename is ignored and no file is read.
			if (_NoiseCache.ContainsKey(id))
			{
				this.Module = _NoiseCache[id];
				return;
			}

			StreamReader f = new StreamReader(FileSystem.EasyOpen(filename, FileMode.Open));
			BinaryReader r = new BinaryReader(f.BaseStream);

			_Module = Module.LoadModule(r);

			r.Close();
			f.Close();
			_NoiseCache[id] = this.Module;
		}

		public void Save(string filename)
		{
			StreamWriter f = new StreamWriter(FileSystem.EasyOpen(filename, FileMode.Create));

			BinaryWriter w = new BinaryWriter(f.BaseStream);

			Module.SaveModule(_Module, w);

			w.Close();

			// Saving never replaces an existing cache entry for this ID, and without an ID it
			// caches nothing.
			if (ID != null && !_NoiseCache.ContainsKey(ID))
			{
				_NoiseCache[ID] = this.Module;
			}
		}

		public double GetNoise(Vector point)
		{
			return GetNoise(point.X, point.Y, point.Z);
		}
	}
}
