/*
 * Declares a one-method contract that reports elapsed time as a long count of milliseconds.
 */
namespace Analytics.UserBehaviour {
    public interface IElapsedTimer {
        long GetElapsedMillis();
    }
}
