/*
 * Tracks the SVG attributes in effect while walking nested elements: Push saves the current set
 * and overlays another bucket's values on a copy, and Pop restores the saved set.
 */
using System.Collections.Generic;
using CRUISE.Rendering.SVG;
using CRUISE.Rendering.SVG.Filters;
using CRUISE.Rendering.SVG.Shapes;
using CRUISE.Rendering.SVG.Containers;
using CRUISE.Rendering.SVG.Misc;

namespace CRUISE.Rendering.SVG.Attribs
{
	public class AttribBucket
	{
		private Dictionary<string, string> _Values = new Dictionary<string, string>();
		private Stack<Dictionary<string, string>> _Stack = new Stack<Dictionary<string, string>>();


		public string this[string name]
		{
			get
			{
				// Throws for an absent name; check Contains first.
				return _Values[name];
			}
			set
			{
				_Values[name] = value;
			}
		}


		public void Pop()
		{
			// With nothing saved, Pop leaves the bucket empty. Example: {fill=blue}, then Push of
			// {fill=red, stroke=black}, gives fill=red and stroke=black; Pop returns {fill=blue}.
			_Values.Clear();
			if (_Stack.Count > 0)
			{
				_Values = _Stack.Pop();
			}
		}

		public Dictionary<string, string> CopyState()
		{
			return new Dictionary<string, string>(_Values);
		}

		public float GetFloat(string p)
		{
			// SVG numbers use a point whatever the culture's decimal separator.
			return float.Parse(this[p], System.Globalization.CultureInfo.InvariantCulture);
		}

		public bool Contains(string attribute)
		{
			return _Values.ContainsKey(attribute);
		}

		public void Push(AttribBucket attribs)
		{
			_Stack.Push(_Values);
			_Values = CopyState();
			foreach (KeyValuePair<string, string> kvp in attribs._Values)
			{
				_Values[kvp.Key] = kvp.Value;
			}
		}
	}
}
