/*
 * Shows one encyclopedia entry in the UI. While enabled it listens for the manager's fill event,
 * and each article it receives fills the title, an optional subtitle, the description, either a
 * Spine animation or a static picture, and a speaker button. A null article resets the view
 * through Clear. The speaker component is fetched in OnEnable and, at the end of Init, is handed
 * this object so it can read SoundClip.
 */
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVIZA.Encyclopedia
{
	public class EncyclopediaArticle : MonoBehaviour
	{
		[field: SerializeField]
		public TMP_Text Title { get; private set; }
		
		[field: SerializeField]
		public TMP_Text Subtitle { get; private set; }

		[field: SerializeField]
		public TMP_Text Description { get; private set; }

		[field: SerializeField]
		[field: TextArea]
		public string DefaultDescription { get; private set; }

		[SerializeField]
		private Sprite defaultPicture;
		
		[field: SerializeField]
		public Image Picture { get; private set; }
		
		[field: SerializeField]
		public SkeletonGraphic AnimationSpine { get; private set; }

		[field: SerializeField]
		public GameObject SpeakerButton { get; private set; }

		public EncyclopediaButtonPlaySpeaker PlaySpeaker { get; private set; }

		public EncyclopediaArticleSO Article { get; private set; }
		
		public AudioClip SoundClip { get; private set; }

		public void OnEnable()
		{
			// The handler is attached only while enabled, so a hidden article view does not react
			// to fill events.
			EncyclopediaManager.OnFillArticleData += Init;
			PlaySpeaker = SpeakerButton.GetComponent<EncyclopediaButtonPlaySpeaker>();
		}

		public void OnDisable()
		{
			EncyclopediaManager.OnFillArticleData -= Init;
		}

		public void Init(EncyclopediaArticleSO articleSO)
		{
			Article = articleSO;

			// A null article takes the Clear path, and Clear itself does nothing if the object is
			// inactive in the hierarchy.
			if (Article == null)
			{
				Clear();
				return;
			}


			Title.text = Article.Title;

			// An empty or null subtitle hides the subtitle object instead of leaving a blank line.
			if (!string.IsNullOrEmpty(Article.Subtitle))
			{
				Subtitle.gameObject.SetActive(true);
				Subtitle.text = Article.Subtitle;
			}
			else
				Subtitle.gameObject.SetActive(false);

			Description.text = Article.Description;

			if (Article.IsAnimatedPicture)
			{
				// The skeleton is turned off while its asset, animation, scale and skin are
				// swapped, and turned on again after Initialize(true) rebuilds it from the new
				// data.
				AnimationSpine.gameObject.SetActive(false);
				AnimationSpine.Clear();
				AnimationSpine.skeletonDataAsset = Article.SkeletonAsset;
				AnimationSpine.startingAnimation = Article.AnimationName;
				AnimationSpine.transform.localScale = Article.ScaleOverriding;
				AnimationSpine.initialSkinName = Article.SkeletonSkin;
				AnimationSpine.Initialize(true);
				AnimationSpine.gameObject.SetActive(true);
				
				Picture.gameObject.SetActive(false);
			}
			else
			{
				// Articles without their own sprite fall back to the inspector default picture.
				Picture.sprite = Article.Sprite != null ? Article.Sprite : defaultPicture;
				AnimationSpine.gameObject.SetActive(false);
				Picture.gameObject.SetActive(true);
			}

			SoundClip = Article.SoundClip;
			// With no clip the speaker button is hidden and its component is not initialized for
			// this article.
			if (SoundClip == null)
			{
				SpeakerButton.SetActive(false);
				return;
			}
			SpeakerButton.SetActive(true);
			PlaySpeaker.Init(this);
		}

		public void Clear()
		{
			// Only an active view is reset, so an inactive one keeps its previous text until the
			// next Init.
			if (!gameObject.activeInHierarchy)
				return;

			Title.text = null;
			Description.text = DefaultDescription;
			
			AnimationSpine.transform.localScale = Vector3.one;
			// The visibility swap happens only when the animation was showing, and the picture
			// then gets the default sprite below.
			if (AnimationSpine.gameObject.activeInHierarchy)
			{
				AnimationSpine.gameObject.SetActive(false);
				Picture.gameObject.SetActive(true);
			}
			
			Subtitle.text = null;
			Picture.sprite = defaultPicture;
			SoundClip = null;
			SpeakerButton.SetActive(false);
		}
	}
}
