/*
 * Shows one list entry's icon, name and score, and eases its height toward double its starting
 * height while expanded and back when collapsed. InitItem must run before the first Update,
 * because it sets UiTransform and the base height.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARDEREL.Tech.ScreenControl{
	public class DemoListItem : ScreenElement {

		public Image IconImage;
		public Text NameText;
		public Text ScoreText;

		public RectTransform UiTransform{get; private set;}

		private bool expanded;
		private float size;

		public void InitItem(DemoListItemData data){
			UiTransform = gameObject.GetComponent<RectTransform>();
			size = UiTransform.sizeDelta.y;
			IconImage.sprite = data.icon;
			NameText.text = data.name;
			ScoreText.text = data.score + string.Empty;
		}

		public void ToggleExpand(){
			expanded = !expanded;
		}

		void Update(){
			float targetSize = size;
			if(expanded){
				targetSize *= 2;
			}
			if(UiTransform.sizeDelta.y != targetSize){
				Vector2 v2 = UiTransform.sizeDelta;
				// The speed is four base heights per second of unscaled time, so a full expand or
				// collapse takes a quarter second whatever the time scale.
				v2.y = Mathf.MoveTowards(v2.y, targetSize, 4f * size * Time.unscaledDeltaTime);
				UiTransform.sizeDelta = v2;
			}
		}
	}

	[System.Serializable]
	public class DemoListItemData{

		public Sprite icon;
		public string name;
		public int score;
		public bool useB;
	}
}
