/*
 * Caches resources by file name. Load calls _Load only for a name that is not stored yet, and
 * Remove drops an entry so that the next Load reads the file again.
 */
using System;
using System.Collections.Generic;

namespace CRUISE.Resources
{
	public abstract class ResourceManager<T>
	{
		protected abstract T _Load(string filename);

		protected Dictionary<string, T> _Values = new Dictionary<string, T>();
		protected Random _Rand = new Random();

		public T Load(string filename)
		{
			T ret;
			if (!_Values.ContainsKey(filename))
			{
				ret = _Load(filename);
				_Values[filename] = ret;
			}
			else
				ret = _Values[filename];
			return ret;
		}

		public void Remove(string filename)
		{
			if (_Values.ContainsKey(filename))
				_Values.Remove(filename);
		}
	}
}
