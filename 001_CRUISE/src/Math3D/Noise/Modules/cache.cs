/*
 * Memoizes noise lookups. InputControlModule adds an optional control module to InputModule's
 * saved state, written after the base data as a presence flag followed by the module itself. Cache
 * takes one source module and keeps recent results in a list ordered from least to most recently
 * used. A miss asks the source and appends the result, a hit moves the entry to the end, and
 * overflow drops the front entry.
 */
using System;
using System.Collections.Generic;

namespace CRUISE.Math3D.Noise.Modules
{
	public abstract class InputControlModule : InputModule
	{
		public override void Save(System.IO.BinaryWriter w)
		{
			base.Save(w);
			if (_ControlModule == null)
			{
				w.Write(false);
				return;
			}

			w.Write(true);
			Module.SaveModule(_ControlModule, w);
		}

		public override void Load(System.IO.BinaryReader r)
		{
			base.Load(r);
			
			// Mirrors Save, so the base data, the flag and the module must stay in this order; a
			// false flag leaves the current control module as it was rather than setting it to
			// null.
			if (r.ReadBoolean())
			{
				_ControlModule = Module.LoadModule(r);
			}
		}

		private Module _ControlModule;

		public Module ControlModule
		{
			get
			{
				return _ControlModule;
			}

			set
			{
				_ControlModule = value;
			}
		}
	}

	public class Cache : InputControlModule
	{
		protected override int InputCount
		{
			get
			{
				return 1;
			}
		}
		
		public override double GetValue(double x, double y, double z)
		{
			CacheResult r = new CacheResult();
			r.x = x;
			r.y = y;
			r.z = z;
			
			// IndexOf scans the whole list with CacheResult.Equals, so a lookup costs up to
			// MaxCache comparisons of exact coordinates.
			int i;
			
			// Look up the cached element
			if ((i = _CacheData.IndexOf(r)) == -1)
			{
				// Not there, set it to the new result
				r.result = this.SourceModules[0].GetValue(x, y, z);
				
				// Add it
				_CacheData.Add(r);
				
				// Remove it if we're over the cache size
				if (_CacheData.Count > _MaxCache)
				{
					// Only the front entry goes, so lowering MaxCache trims the list by at most
					// one entry per later miss.
					_CacheData.RemoveAt(0);
				}
				
			}
			else
			{
				// Remove the old value and push to the end
				r = _CacheData[i];
				_CacheData.RemoveAt(i);
				_CacheData.Add(r);
			}
			
			return r.result;
		}
		
		private class CacheResult
		{
			public double x;
			public double y;
			public double z;
			
			public double result;
			
			public override string ToString()
			{
				return String.Format("{0} {1} {2}", x, y, z);
			}
			
			public override int GetHashCode()
			{
				return this.ToString().GetHashCode();
			}

			public override bool Equals(object obj)
			{
				CacheResult other = obj as CacheResult;
				return other != null && other.x == x && other.y == y && other.z == z;
			}
		}
		
		private List<CacheResult> _CacheData = new List<CacheResult>();
		private int _MaxCache = 256;

        public int MaxCache
        {
            get { return _MaxCache; }
            set { _MaxCache = value; }
        }
		
	}
}
