/*
 * Holds a GUI of widgets built from XML files and drives their painting and mouse input. Load
 * makes a widget from the file's root element by type name, parents it to an invisible root widget
 * sized by the constructor, lets it load its own element, and appends it to Root. Render paints
 * the Root widgets in list order, and HandleMouse offers the cursor to them in that same order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CRUISE.Input;
using CRUISE.IO;
using CRUISE.Math3D;
using CRUISE.Rendering;
using CRUISE.Util;

namespace CRUISE.GUI
{
    public class Manager
    {
        /// <summary>
        /// Maps each simple class name to a Widget type and is shared by every Manager.
        /// </summary>
        private static Dictionary<string, Type> _Types;

        bool _IsDragging = false;

        /// <summary>
        /// Our invisible widget that'll contain all other widgets
        /// </summary>
        private RootWidget _RootWidget = new RootWidget();

        /// <summary>
        /// A list containing all of our main widgets
        /// </summary>
        private List<Widget> _Root = new List<Widget>();

        public Manager(int Width, int Height)
        {
            _RootWidget.Width = Width;
            _RootWidget.Height = Height;
        }

        /// <summary>
        /// Runs once before first use; when two found types share a simple name, the one found
        /// later replaces the earlier.
        /// </summary>
        static Manager()
        {
            _Types = new Dictionary<string, Type>();

            List<Type> types = TypeFinder.FindTypes(typeof(Widget));

            foreach (Type t in types)
            {
                _Types[(t.Name)] = t;
            }
        }
        /// <summary>
        /// Returns null for a name not in _Types; otherwise builds the type through its
        /// parameterless constructor, binds it to this manager and gives it a new default Theme.
        /// </summary>
        public Widget CreateWidget(string name)
        {
            if (!_Types.ContainsKey(name))
            {
                return null;
            }
            Widget w = (Widget)Activator.CreateInstance(_Types[name]);
            if (w == null)
            {
                return null;
            }
            w.Manager = this;
            w.Theme = new Theme();
            return w;
        }
        public List<Widget> Root
        {
            get { return _Root; }
        }
        public void Load(string file)
        {
            System.IO.Stream s = FileSystem.EasyOpen(file, System.IO.FileMode.Open);
            XmlDocument d = new XmlDocument();
            d.XmlResolver = null;

            using (s)
                d.Load(s);

            // A Theme root is read into a new Theme object, and the method returns without adding
            // any widget.
            if (d.DocumentElement.Name == "Theme")
            {
                Theme theme = new Theme();
                theme.Load(d.DocumentElement);
                return;
            }
            else 
            {
                // The root element's name must be a Widget type's simple name; both parent links
                // are in place before the widget loads its element.
                Widget current = CreateWidget(d.DocumentElement.Name);
                current.Manager = this;
                _RootWidget.Children.Add(current);
                current.Parent = _RootWidget;
                current.Load(d.DocumentElement);
                _Root.Add(current);
            }
        }
        public void Render()
        {
            // The camera's mode is saved so a perspective camera can be switched to orthogonal and
            // bound for painting, then set back; an orthogonal camera is left alone.
            bool wasOrthogonal = Engine.Instance.Window.Camera.Orthogonal;
            if (!wasOrthogonal)
            {
                Engine.Instance.Window.Camera.Orthogonal = true;
                Engine.Instance.Window.Bind();
            }
            Graphics g = new Graphics();
            foreach (Widget widget in _Root)
            {
                widget.OnPaint(g);
            }
            
            if (!wasOrthogonal)
            {
                Engine.Instance.Window.Camera.Orthogonal = false;
            }
        }
        /// <summary>
        /// Hands the mouse to the first top-level widget under the cursor, with edges included, in
        /// coordinates relative to it, and is true when one handled it. Example: a widget at X 10
        /// with width 20 catches x from 10 to 30 and gets x - 10.
        /// </summary>
        public bool HandleMouse(SDLInput input)
        {
            int x, y;

            bool hit = false;

            x = (int)input.Mouse.AbsolutePosition.X;

            y = (int)input.Mouse.AbsolutePosition.Y;

            foreach (Widget widget in _Root)
            {
                // The && skips HandleMouse for widgets not under the cursor, and a widget that
                // returns false lets the search go on to the next.
                if (widget.X <= x && x <= widget.X + widget.Width && widget.Y <= y && y <= widget.Y + widget.Height
                    && widget.HandleMouse(x - widget.X, y - widget.Y, input.Mouse))
                {
                    hit = true;
                    break;
                }
            }

            return hit;
        }
        private class RootWidget : Container { }
    }
}
