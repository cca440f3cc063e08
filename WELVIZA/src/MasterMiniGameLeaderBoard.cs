/*
 * Fills a scrolling leaderboard. It creates one panel per entry under the container and numbers
 * places from 1 in list order. It records the preferred width of each name, starts name scrolling
 * on every panel with the largest width as the shared offset, and scrolls the view to the top.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;
using WELVIZA.Networking.Helpers;

public class MasterMiniGameLeaderBoard : MonoBehaviour
{
    [SerializeField]
    private Transform _container;

    [SerializeField]
    private MasterMiniGameLeaderBoardPanel _prefabPanel;
    
    public void Initialize(List<LeaderBoardRequestHelper.LeaderData> leaderBoardList)
    {
        int place = 1;
        List<float> widthNames = new List<float>();
        List<MasterMiniGameLeaderBoardPanel> leaderBoardPanels = new List<MasterMiniGameLeaderBoardPanel>();
        foreach (var element in leaderBoardList)
        {
            var panel = Instantiate(_prefabPanel.gameObject, _container).GetComponent<MasterMiniGameLeaderBoardPanel>();
            panel.Initialize(element, place);
            leaderBoardPanels.Add(panel);
            widthNames.Add(panel.GetWidthOfName);
            place++;
        }

        // DefaultIfEmpty keeps Max from throwing on an empty list, in which case the offset is 0
        // and no panels exist. For name widths 120, 300 and 180, every panel gets an offset of
        // 300, so all names scroll the same distance.
        StartAnimation(leaderBoardPanels, widthNames.DefaultIfEmpty(0f).Max());
        gameObject.GetComponentInChildren<UnityEngine.UI.ScrollRect>().ScrollToTop();
    }

    private void StartAnimation(IEnumerable<MasterMiniGameLeaderBoardPanel> listOfPanels, float offset)
    {
        foreach (var element in listOfPanels)
        {
            element.AnimateTextName(offset);
        }
    }
}
