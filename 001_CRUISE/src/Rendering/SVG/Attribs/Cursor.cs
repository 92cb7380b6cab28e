namespace CRUISE.Rendering.SVG.Attribs
{
    /// <summary>
    /// Declares the single SVG cursor property.
    /// </summary>
    public class Cursor : AttribBase
    {
        /*From: http://www.w3.org/TR/SVG/interact.html#CursorProperty
        
        'cursor'
            The ‘cursor’ property specifies the type of cursor to be displayed for a graphical object.

            auto	The UA determines the cursor to display based on the current context. E.g., Over a text object, the UA might choose to display an I-beam.
            crosshair	A simple crosshair (e.g., short line segments resembling a "+" sign). Often used to denote a precise position.
            default	The platform-dependent default cursor. Often rendered as an arrow.
            pointer	The cursor is a pointer that indicates a link.
            move	Indicates something is to be moved.
            e-resize	Indicates that an edge of a box is to be moved right (east).
            ne-resize	Indicates that an edge of a box is to be moved up and right (north/east).
            nw-resize	Indicates that an edge of a box is to be moved up and left (north/west).
            n-resize	Indicates that an edge of a box is to be moved up (north).
            se-resize	Indicates that an edge of a box is to be moved down and right (south/east).
            sw-resize	Indicates that an edge of a box is to be moved down and left (south/west).
            s-resize	Indicates that an edge of a box is to be moved down (south).
            w-resize	Indicates that an edge of a box is to be moved left (west).
            text	Indicates text that may be selected. Often rendered as an I-beam.
            wait	Indicates that the program is busy and the user should wait. Often rendered as a watch or hourglass.
            help	Help is available for the object under the cursor. Often rendered as a question mark or a balloon.
            <IRI> [<IRI> | <FuncIRI>]* [ auto | crosshair | default | pointer | move | e-resize | ne-resize | nw-resize | n-resize | se-resize | sw-resize | s-resize | w-resize | text | wait | help | progress ]

            A comma-separated list of one or more IRI references followed optionally by a keyword from the above list. If a list is provided, then the user agent should attempt to use the element's referenced cursors in the order provided, using the first one that is rendered (other than a default cursor). If a referenced cursor ultimately cannot be found, then the user agent should reference the next recommended referenced cursor. If none of the referenced cursors can be rendered, then the keyword cursor should be rendered. Examples:

            cursor: move                                 (key word)
            cursor: url(my_cursor.cur), default          (cursor file with a fall-back keyword)
            cursor: url(pointer.cur), url(pointer.png) 5 5, pointer
            (a referenced list which falls back to a cursor file and a keyword)
         
         */
        public override string GetAttribList()
        {
            // The only entry is cursor, paired with auto, the keyword that leaves the choice of
            // cursor to the current context. The IRI lists and fall-back keywords described above
            // are not declared by this list.
            return "cursor=auto";
        }
    }
}
