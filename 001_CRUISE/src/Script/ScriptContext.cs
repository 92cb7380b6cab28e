namespace CRUISE.Script {
    /// <summary>
    /// A scripting language state: scripts are loaded into it, then their functions are called
    /// by name.
    /// </summary>
    public interface ScriptContext {
        /// <summary>
        /// Runs a script's source. Errors in it are not thrown.
        /// </summary>
        void Load(string src);

        /// <summary>
        /// Calls the named function without arguments and returns its result.
        /// </summary>
        object Execute(string function);
    }
}
