/*
 * Declares a Script type whose only field references another Script, initially null.
 */
namespace CRUISE.GUI
{
    public class Script
    {
        private Script _Parent = null;
        
    }
}
