/*
 * Interface with one method that receives a Settings object to configure.
 */
namespace CRUISE.Configure
{
    public interface IConfigure
    {
        void ShowConfigure(Settings Settings);
    }
}
