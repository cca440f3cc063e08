/*
 * Shows a loading blocker while any registered locker reports that it is still loading. Lockers
 * register and unregister through the extension methods, which reach the singleton LoadingScreen,
 * and duplicates are ignored. Once a second, Cycle prunes the list, sets the blocker and the
 * animator flag from whether any locker is loading, and shows the caption from the first locker
 * that can supply one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using SolroLix.Extensions;
using SolroLix.Helpers;

namespace WELVIZA.ScreenLock
{
    public class LoadingScreen : SingletonMonoBehaviour<LoadingScreen>
    {
        private const string ANIMATOR_BOOL_NAME = "openWatch";

        [SerializeField]
        private GameObject _bloker;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private GameObject _captionRoot;
        [SerializeField]
        private TMP_Text _captionText;

        /// <summary>
        /// A single one-second wait reused on every iteration, so changes in loading state show up
        /// to a second late.
        /// </summary>
        private readonly YieldInstruction _wait = new WaitForSeconds(1);
        private List<IScreenLocker> _lockers = new List<IScreenLocker>();

        private void Start()
        {
            StartCoroutine(Cycle());
        }

        public void Add(IScreenLocker locker)
        {
            if (_lockers.Contains(locker)) return;
            _lockers.Add(locker);
        }
        public void Remove(IScreenLocker locker)
        {
            if (_lockers.Contains(locker) == false) return;
            _lockers.Remove(locker);
        }

        private IEnumerator Cycle()
        {
            while (true)
            {
                // Prunes the list through RemoveNull and replaces it with a new list before the
                // checks.
                _lockers = _lockers.RemoveNull().ToList();

                var stillLoading = _lockers.Any(l => l.StillLoading());
                // Only the first IScreenLockerCaption supplies text, even if another locker is the
                // one still loading.
                var captionLocker = _lockers.FirstOrDefault(l => l is IScreenLockerCaption) as IScreenLockerCaption;

                _captionRoot?.SetActive(stillLoading && captionLocker.IsNullOrDefault() == false);
                // With no caption locker, null is passed to SetText.
                _captionText?.SetText(captionLocker?.GetCaption());

                // SetBlock yields one frame, so each pass lasts one frame plus one second.
                yield return SetBlock(stillLoading);
                yield return _wait;
            }
        }

        private IEnumerator SetBlock(bool value)
        {
            _bloker?.SetActive(value);
            _animator?.SetBool(ANIMATOR_BOOL_NAME, value);

            yield return null;
        }
    }

    public static class ScreenLockExtensions
    {
        // this - IScreenLocker
        public static void BlockScreenForLoading (this IScreenLocker locker)
        {
            LoadingScreen.Instance?.Add(locker);
        }
        public static void UnBlockScreenForLoading(this IScreenLocker locker)
        {
            LoadingScreen.Instance?.Remove(locker);
        }
    }
}
