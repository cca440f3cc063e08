/*
 * Holds the two seat icons and the two hit-place rects of one desk in the student seating screen.
 * Desk places students into seats by index, and in the editor it fills unset arrays from child
 * objects found by name.
 */
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Windows.StudentSeating;
using SolroLix.Extensions;

public class Desk : BaseMonoBehaviour
{
    #region External Interface

    private const string DESK_ICON = "IconUserInstance0";
    private const string HIT_PLACE_OBJ = "hitPlaceNumber";
    private const int COUNT_PLACE = 2;
    
    [SerializeField] private DeskIcon[] _deskIcons;
    [SerializeField] private RectTransform[] hitPlaceRectTransforms;
    
    public void Initialize()
    {
        // Only the first COUNT_PLACE icons are initialized, so _deskIcons must hold at least two
        // entries.
        for (int i = 0; i < COUNT_PLACE; i++)
        {
            _deskIcons[i].Initialize();
        }
    }
    
    public RectTransform[] HitPlaceRectTransforms => hitPlaceRectTransforms;

    /// <summary>
    /// placeNumber indexes _deskIcons directly, so valid values are 0 and 1.
    /// </summary>
    public void ActivateStudent(StudentIcon icon, int placeNumber)
    {
        _deskIcons[placeNumber].Activate(icon);
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        
        // Runs only when IsNullOrDefault reports the array unset, so references already assigned
        // are kept.
        if(_deskIcons.IsNullOrDefault())
        {
            _deskIcons = new DeskIcon[COUNT_PLACE];
            for (int i = 0; i < COUNT_PLACE; i++)
            {
                // ищем дочерний объект и ставим null, если не найден
                _deskIcons[i] = transform.FindChildRecursive(DESK_ICON + (i + 1).ToString())
                    ?.GetComponent<DeskIcon>();
            }
        }
        
        if (hitPlaceRectTransforms.IsNullOrDefault())
        {
            hitPlaceRectTransforms = new RectTransform[COUNT_PLACE];
            for (int i = 0; i < COUNT_PLACE; i++)
            {
                // Names are suffixed 1 and 2, so index 0 looks for "hitPlaceNumber1"; a missing
                // child leaves a null entry.
                hitPlaceRectTransforms[i] = transform.FindChildRecursive(HIT_PLACE_OBJ + (i + 1).ToString())
                    ?.GetComponent<RectTransform>();
            }
        }
    }

    #endregion External Interface
}
