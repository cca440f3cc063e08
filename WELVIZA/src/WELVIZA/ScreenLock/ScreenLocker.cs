/*
 * Loading-lock queries; the caption variant also supplies display text.
 */
namespace WELVIZA.ScreenLock {
    public interface IScreenLocker {
        bool StillLoading();
    }

    public interface IScreenLockerCaption : IScreenLocker {
        string GetCaption();
    }
}
