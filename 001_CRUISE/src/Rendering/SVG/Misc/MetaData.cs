namespace CRUISE.Rendering.SVG.Misc {
    /// <summary> Block of data that metadata-aware applications can read and process </summary>
    class MetaData : SVGObject{
        public override string GetAttribList() {
            return "id";
        }
    }
}
