/*
 * One leaderboard row. It shows the place as at least two digits, the player's nickname and score,
 * and turns on the badge for that place. It can also start a scrolling animation of the name, and
 * reports how wide the name needs to be.
 */
using TMPro;
using UnityEngine;
using WELVIZA.Networking.Helpers;

public class MasterMiniGameLeaderBoardPanel : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _textPosition;
    
    [SerializeField]
    private TMP_Text _textPonts;
    
    [SerializeField]
    private TMP_Text _textName;

    [SerializeField]
    private GameObject _goldPlace;

    [SerializeField]
    private GameObject _silverPlace;

    [SerializeField]
    private GameObject _bronzePlace;

    [SerializeField]
    private GameObject _otherPlace;

    [SerializeField]
    private GameObject _leaderPlate;

    [SerializeField, HideInInspector]
    private string _templatePosition = "{0:00}";
    
    private const int CountSymbol = 6;
    
    public void Initialize(LeaderBoardRequestHelper.LeaderData data, int place)
    {
        _textPosition.text = string.Format(_templatePosition, place); 
        _textName.text = data.player.nickname;
        _textPonts.text = data.score.ToString();
        SetPlace(place);
    }

    /// <summary>
    /// Every badge is turned off first so only one stays on. The leader plate shows only for the
    /// top three: place 2 shows the silver badge and the plate, place 4 shows the other badge with
    /// no plate.
    /// </summary>
    void SetPlace(int place)
    {
        _goldPlace.SetActive(false);
        _silverPlace.SetActive(false);
        _bronzePlace.SetActive(false);
        _otherPlace.SetActive(false);
        _leaderPlate.SetActive(true);

        switch (place)
        {
            case 1:
                _goldPlace.SetActive(true);
                break;
            case 2:
                _silverPlace.SetActive(true);
                break;
            case 3:
                _bronzePlace.SetActive(true);
                break;
            default:
                _otherPlace.SetActive(true);
                _leaderPlate.SetActive(false);
                break;
        }
    }

    public void AnimateTextName( float offset)
    {
        // Each call adds a new scrolling component to this row. That component scrolls only if the
        // name is wider than its rect.
        gameObject.AddComponent<TextScrollingAnimation>().StartAnimation(_textName.gameObject, offset);
    }

    /// <summary>
    /// The preferred width is the width the whole name needs, which can exceed the text rect.
    /// </summary>
    public float GetWidthOfName => _textName.preferredWidth;
}
