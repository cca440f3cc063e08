/*
 * Builds one StoryCompanyController per story entry by cloning an inactive template; Start
 * supplies three fixed entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVIZA.MasterGame
{
	public class StoryCompanyView : MonoBehaviour
	{
		[SerializeField] private StoryCompanyController _prefab;

		private readonly List<StoryCompanyController> _stories = new();

		private void Awake()
		{
			// The template is hidden in Awake, before Start clones it, so clones start inactive
			// and are activated in SpawnStoryController.
			_prefab.gameObject.SetActive(false);
		}

		private void Start()
		{
			var companyData = new List<StoryCompanyData>
			{
				new()
				{
					Id = -101,
					SceneId = 281,
					State = StoryCompanyState.Completed
				},
				new()
				{
					Id = -103,
					SceneId = 282,
					State = StoryCompanyState.Available
				},
				new()
				{
					Id = -104,
					SceneId = 283,
					State = StoryCompanyState.Locked
				},
			};

			Initialize(companyData);
		}

		public void Initialize(IEnumerable<StoryCompanyData> companyData)
		{
			// Clones from an earlier call are destroyed first, so the list reflects only the
			// latest data.
			Clear();
			foreach (var data in companyData)
			{
				SpawnStoryController(data);
			}
		}

		private void SpawnStoryController(StoryCompanyData data)
		{
			// Clones go under the template's parent, alongside it.
			var story = Instantiate(_prefab.gameObject, _prefab.transform.parent).GetComponent<StoryCompanyController>();
			story.gameObject.SetActive(true);
			story.Initialize(data);
			
			_stories.Add(story);
		}

		private void Clear()
		{
			while (_stories.Count > 0)
			{
				var story = _stories[0];
				_stories.Remove(story);
				Destroy(story.gameObject);
			}
		}
	}
}
