/*
 * Shows a seating scheme where the player drags classmate icons onto desk places, and keeps the
 * layout. Initialize requests the class list, and ApplyMates then builds StudentInClass entries,
 * creates desks, clones one icon per student and reseats anyone with a saved place. When a drag
 * ends over a free place, the seat is saved and the icon moves onto the desk; clicking a desk
 * sends the student back and deletes the saved seat. Seats are stored in a StudentSeating record
 * keyed by UniqId and saved after every change. Message subscriptions exist only while the window
 * is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Messages;
using WELVIZA.Networking.Helpers;
using WELVIZA.Notifications;
using WELVIZA.Preservation;
using WELVIZA.Tutorial;
using SolroLix.Extensions;
using SolroLix.Helpers;

namespace WELVIZA.Windows.StudentSeating
{
    public class ClassSchemeWindow : BlockWindow
    {
        /// <summary>
        /// Child object names that OnEditorValidate searches for to fill empty references.
        /// </summary>
        private const string BUTTON_CLOSE = "btn_backShemeClass";
        private const string DESK_OBJ = "deskInstance";
        private const string STUDENT_ICON_OBJ = "childBigIconInstnce";
        private const string HIT_PLACE_OBJ = "usePlaceObj";

        [SerializeField] private Button _buttonClose;
        [SerializeField] private Desk _deskPrefab;
        [SerializeField] private StudentIcon _prefabStudent;
        [SerializeField] private RectTransform _hitPLaceRectTransform;
        [SerializeField] private TutorialManager _tutorialManager;
        [SerializeField] private ClassSchemeScrollViewSystem _scrollViewSystem;

        private IDisposable[] _disposables;
        private Transform _containerStudents;
        private IEnumerable<ClassMate> _students;
        /// <summary>
        /// Sorted by status, with the player moved to the front while the tutorial is unfinished;
        /// icon i is built from entry i.
        /// </summary>
        private List<StudentInClass> _studentsInClass = new List<StudentInClass>();
        private List<Desk> _desks = new List<Desk>();
        private SaveDataController<StudentSeating> _saveDataController;

        public override void Initialize()
        {
            // Publishes false here and true at the end of ApplyMates, bracketing the time the
            // scheme is being built.
            new SetStatusInitialGameObjectsMessage(false).Publish();

            // The templates stay hidden; clones are made later in CreateDesk and
            // CreateStudentIcons.
            _prefabStudent.gameObject.SetActive(false);
            _deskPrefab.gameObject.SetActive(false);

            base.Initialize();

            _buttonClose.onClick.AddListener(Close);
            // Seating data is keyed by UniqId, and CreateDefaultData builds a record with that Id.
            _saveDataController =
                new SaveDataController<StudentSeating>(UniqId, CreateDefaultData);

            SingletonMonoBehaviour<NotificationManager>.Instance.MarkAsReadNotification(NotificationType
                .new_classmate_joined);

            _containerStudents = _prefabStudent.transform.parent;

            _tutorialManager.Initialize(UniqId);

            // All building waits for this response and happens in ApplyMates.
            new ClassMatesRequestHelper().GetClassmates(ApplyMates, null);
        }


        private void ApplyMates(ClassMates mates)
        {
            _students = mates.players;

            CreateStudentInClassList();

            // Two places per desk, rounded up, e.g. 5 classmates need 3 desks; a seat saved while
            // the class was larger keeps its desk.
            int countDesks = Math.Max((int)Math.Ceiling(_students.Count() / 2.0),
                _saveDataController.GetData().StudentsData.Select(s => s.DeskId + 1).DefaultIfEmpty(0).Max());
            // For example, 4 classmates with a saved seat at DeskId 3 give max(2, 4) = 4 desks.
            CreateDesk(countDesks);
            // Icons are created after desks because TrySeatStudent indexes _desks by the saved
            // DeskId.
            CreateStudentIcons();

            new SetStatusInitialGameObjectsMessage(true).Publish();

            // Shows the tutorial, and when it calls back, shows it again with no callback.
            _tutorialManager.ShowTutorial(() => _tutorialManager.ShowTutorial(null));
        }

        /// <summary>
        /// Clones are made while the template is briefly active, so they start active; the template
        /// is hidden again afterwards.
        /// </summary>
        private void CreateDesk(int count)
        {
            _deskPrefab.gameObject.SetActive(true);
            Transform container = _deskPrefab.transform.parent;
            for (int i = 0; i < count; i++)
            {
                Desk desk = Instantiate(_deskPrefab, container).GetComponent<Desk>();
                desk.Initialize();
                _desks.Add(desk);
            }

            _deskPrefab.gameObject.SetActive(false);
        }

        private void CreateStudentIcons()
        {
            _prefabStudent.gameObject.SetActive(true);
            for (int i = 0; i < _studentsInClass.Count; i++)
            {
                var studentIcon = Instantiate(_prefabStudent, _containerStudents).GetComponent<StudentIcon>();
                // The index suffix gives each clone a distinct name.
                studentIcon.name = _prefabStudent.name + i.ToString();
                studentIcon.Initialize(_studentsInClass[i], transform, i);

                // A student with a saved place goes straight onto their desk; the rest stay in the
                // container.
                TrySeatStudent(studentIcon);
            }

            // The template is destroyed after cloning, so this method must run only once. Destroy waits for the
            // frame's end, and the tutorial copies the list in this frame: the template leaves the list at once.
            _prefabStudent.transform.SetParent(null);
            Destroy(_prefabStudent.gameObject);
        }

        /// <summary>
        /// A student with no saved seat gets Active, and one with a seat gets CompletedSeating; the
        /// list is then sorted by that enum's order.
        /// </summary>
        private void CreateStudentInClassList()
        {
            foreach (var student in _students)
            {
                var studentInClass = new StudentInClass()
                {
                    Id = student.player_id,
                    Name = student.nickname,
                    StatusStudent = GetStatusStudent(true, student.player_id)
                };
                _studentsInClass.Add(studentInClass);
            }

            _studentsInClass =
                _studentsInClass.OrderBy(s => s.StatusStudent).ToList();

            // While the tutorial is unfinished, the local player is moved to index 0 if present in
            // the class.
            if (!_tutorialManager.IsCompletedTutorial())
            {
                OrderStudentsForTutorial();
            }
        }

        private void OrderStudentsForTutorial()
        {
            StudentInClass user = _studentsInClass.FirstOrDefault(s => s.Id == PlayerProfile.Instance.PlayerId);

            if (user.IsNullOrDefault())
                return;

            _studentsInClass.Remove(user);
            _studentsInClass.Insert(0, user);
        }

        /// <summary>
        /// CreateStudentInClassList always passes true, so only Active or CompletedSeating come
        /// back from there.
        /// </summary>
        private StatusStudent GetStatusStudent(bool isCompletedEpoch, int id)
        {
            if (!isCompletedEpoch)
                return StatusStudent.InActive;

            if (_saveDataController.GetData().StudentsData.FirstOrDefault(s => s.Id == id) == null)
                return StatusStudent.Active;

            return StatusStudent.CompletedSeating;
        }

        /// <summary>
        /// Subscriptions are recreated on every enable and released on disable, so drag and desk
        /// messages are handled only while the window is active.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            _disposables = new[]
            {
                MessageUtility.Subscribe<DragnDropIsStartedMessage>(OnMessage),
                MessageUtility.Subscribe<DragnDropIsEndedMessage>(OnMessage),
                MessageUtility.Subscribe<DeskIconClickMessage>(OnMessage)
            };
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _disposables?.Dispose();
            _disposables = null;
        }

        private void OnMessage(DragnDropIsStartedMessage message)
        {
            var studentIcon = message.Fragment.GetComponent<StudentIcon>();
            if (studentIcon == null)
                return;

            // The icon switches to icon-only while dragged and back when dropped; the scroll view
            // is refreshed as the container content changes.
            studentIcon.SetOnlyIcon(true);
            _scrollViewSystem.UpdateData();
        }

        private void OnMessage(DragnDropIsEndedMessage message)
        {
            var studentIcon = message.Fragment.GetComponent<StudentIcon>();
            if (studentIcon == null)
                return;

            // Both outputs stay -1 when the icon is over no free place.
            FindPlaceDesk(studentIcon, out var deskId, out var placeNumber);

            studentIcon.SetOnlyIcon(false);

            if (deskId > -1)
            {
                _tutorialManager.ShowTutorial(() => { });
                // Adds a seat record or overwrites the student's existing one, then saves before
                // the icon is moved.
                AddOrUpdateDataOfStudentSeating(studentIcon.Student.Id, deskId, placeNumber);
                SeatStudent(studentIcon, deskId, placeNumber);
            }
        else
            {
                // Dropped outside a free place: the icon returns to the list, and layout is
                // rebuilt before tutorial step 1 is shown.
                studentIcon.BackIntoContainer(_containerStudents);
                Canvas.ForceUpdateCanvases();
                _tutorialManager.ShowTutorialStep(1);
            }

            _scrollViewSystem.UpdateData();
        }

        private void OnMessage(DeskIconClickMessage message)
        {
            var studentIcon = message.DeskIcon.StudentIcon;
            int idStudent = studentIcon.Student.Id;
            // Status returns to Active so the student counts as unseated again.
            _studentsInClass.FirstOrDefault(s => s.Id == idStudent).StatusStudent = StatusStudent.Active;
            RemoveDataOfStudentSeating(idStudent);
            studentIcon.BackIntoContainer(_containerStudents);
            _scrollViewSystem.UpdateData();
        }

        /// <summary>
        /// Scans desks and then places in index order and returns the first free place the icon
        /// overlaps. Overlapping places therefore resolve to the lowest desk and place index.
        /// </summary>
        private void FindPlaceDesk(StudentIcon studentIcon, out int deskId, out int placeNumber)
        {
            deskId = -1;
            placeNumber = -1;

            for (int i = 0; i < _desks.Count; i++)
            {
                var hitPlaces = _desks[i].HitPlaceRectTransforms;

                for (int j = 0; j < hitPlaces.Length; j++)
                {
                    if (IsAvailablePlace(i, j) &&
                        studentIcon.CheckHit(hitPlaces[j]))
                    {
                        deskId = i;
                        placeNumber = j;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// A place is free when no saved record has that desk and place number; occupancy comes
        /// from the saved data, not from the desk objects.
        /// </summary>
        private bool IsAvailablePlace(int deskId, int placeNumber)
        {
            return !_saveDataController.GetData().StudentsData
                .Any(studentData =>
                    studentData.DeskId == deskId &&
                    studentData.PlaceNumber == placeNumber);
        }

        /// <summary>
        /// Looks up the student's saved seat; with no record the icon is left in the container.
        /// </summary>
        private void TrySeatStudent(StudentIcon studentIcon)
        {
            StudentData studentData = _saveDataController.GetData().StudentsData
                .FirstOrDefault(s => s.Id == studentIcon.Student.Id);

            if (studentData == null)
                return;

            SeatStudent(studentIcon, studentData.DeskId, studentData.PlaceNumber);
        }

        /// <summary>
        /// The icon is moved under the window and hidden, and the desk at deskId shows the student
        /// at placeNumber instead.
        /// </summary>
        private void SeatStudent(StudentIcon studentIcon, int deskId, int placeNumber)
        {
            studentIcon.transform.SetParent(transform);
            studentIcon.gameObject.SetActive(false);
            _desks[deskId].ActivateStudent(studentIcon, placeNumber);
        }

        /// <summary>
        /// Each call writes the save, so every seat change is stored immediately.
        /// </summary>
        private void AddOrUpdateDataOfStudentSeating(int studentId, int deskId, int placeNumber)
        {
            StudentData studentData = _saveDataController.GetData().StudentsData
                .FirstOrDefault(s => s.Id == studentId);

            if (studentData == null)
            {
                studentData = new StudentData
                {
                    Id = studentId,
                    PlaceNumber = placeNumber,
                    DeskId = deskId
                };

                _saveDataController.GetData().StudentsData.Add(studentData);
            }
            else
            {
                studentData.PlaceNumber = placeNumber;
                studentData.DeskId = deskId;
            }

            _saveDataController.SaveData();
        }

        /// <summary>
        /// Does nothing when the student has no record; otherwise it removes the record and saves.
        /// </summary>
        private void RemoveDataOfStudentSeating(int studentId)
        {
            StudentData studentData = _saveDataController.GetData().StudentsData
                .FirstOrDefault(s => s.Id == studentId);

            if (studentData == null)
                return;

            _saveDataController.GetData().StudentsData.Remove(studentData);
            _saveDataController.SaveData();
        }

        private StudentSeating CreateDefaultData()
        {
            return new StudentSeating
            {
                Id = UniqId
            };
        }

        /// <summary>
        /// Derived from the type name with Animator.StringToHash, so the key is the same on every
        /// run.
        /// </summary>
        private int UniqId => Animator.StringToHash(nameof(StudentSeating));

        /// <summary>
        /// Editor hook that fills any empty serialized reference by searching child objects for the
        /// names above.
        /// </summary>
        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            if (_prefabStudent.IsNullOrDefault())
            {
                _prefabStudent = transform.FindChildRecursive(STUDENT_ICON_OBJ)
                    .GetComponent<StudentIcon>();
            }

            if (_deskPrefab.IsNullOrDefault())
            {
                _deskPrefab = transform.FindChildRecursive(DESK_OBJ).GetComponent<Desk>();
            }

            if (_buttonClose.IsNullOrDefault())
            {
                _buttonClose = transform.FindChildRecursive(BUTTON_CLOSE).GetComponentInChildren<Button>();
            }

            if (_hitPLaceRectTransform.IsNullOrDefault())
            {
                _hitPLaceRectTransform = transform.FindChildRecursive(HIT_PLACE_OBJ).GetComponent<RectTransform>();
            }

            if (_scrollViewSystem.IsNullOrDefault())
            {
                _scrollViewSystem = base.gameObject.GetComponentInChildren<ClassSchemeScrollViewSystem>();
            }
        }
    }
}
