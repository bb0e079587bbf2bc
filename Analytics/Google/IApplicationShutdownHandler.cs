/*
 * Declares a one-method contract whose parameterless void call handles application shutdown.
 */
namespace Analytics.Google {
    public interface IApplicationShutdownHandler {
        void HandleApplicationShutdown();
    }
}
