/*
 * Timeline subtitles: SubtitleTrack binds to a TextMeshProUGUI and holds SubtitleClips, and each
 * clip builds a SubtitleBehaviour carrying its text. Every frame, the track mixer writes the
 * active text to the bound component in white, using the clip weight as alpha so that blends fade.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
public class SubtitleBehaviour : PlayableBehaviour
{
    public string subtitleText; // Текст для отображения в TextMeshProUGUI

    /// <summary>
    /// Sets text and alpha from this clip's own weight; the cast relies on the track's binding type
    /// being TextMeshProUGUI.
    /// </summary>
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        (playerData as TextMeshProUGUI).text = subtitleText;
        (playerData as TextMeshProUGUI).color = new Color(
            1f, 1f, 1f, info.weight // Установка прозрачности на основе взвешивания кадра
            );
    }
}

// Класс, определяющий PlayableAsset для хранения ссылки на текст для отображения в TextMeshProUGUI
public class SubtitleClip : PlayableAsset
{
    public string subtitleText; // Текст для отображения в TextMeshProUGUI

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<SubtitleBehaviour>.Create(graph);

        SubtitleBehaviour behaviour = playable.GetBehaviour();
        // The text is copied into the behaviour when the playable is created.
        behaviour.subtitleText = subtitleText; // Установка текста для отображения в TextMeshProUGUI

        return playable;
    }
}

[TrackBindingType(typeof(TextMeshProUGUI))]
[TrackClipType(typeof(SubtitleClip))]
public class SubtitleTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => ScriptPlayable<SubtitleTrackMixer>.Create(graph, inputCount);
}
public class SubtitleTrackMixer : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        TextMeshProUGUI textComponent = playerData as TextMeshProUGUI;
        // With no active clip, the text is cleared and alpha stays 0.
        string subtitle = "";
        float alpha = 0;

        if (!textComponent)
            return;

        int inputCount = playable.GetInputCount();

        // The last input with positive weight wins: with inputs 0 and 1 at weights 0.7 and 0.3,
        // the text of input 1 and alpha 0.3 are used.
        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);

            if (inputWeight > 0.0f)
            {
                // The cast holds because the track accepts only SubtitleClip, whose playables are
                // ScriptPlayable<SubtitleBehaviour>.
                subtitle = ((ScriptPlayable<SubtitleBehaviour>)playable.GetInput(i)).GetBehaviour().subtitleText;
                alpha = inputWeight;
            }
        }

        textComponent.text = subtitle;
        textComponent.color = new Color(
            1f, 1f, 1f, alpha // Установка прозрачности на основе взвешивания кадра
            );
    }
}
