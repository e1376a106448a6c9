/*
 * Builds the list at startup: for each entry in dataItems it instantiates one of two item prefabs
 * under the child ScreenList's contents, fills it from that entry and registers its RectTransform
 * with the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace GARDEREL.Tech.ScreenControl{
	public class DemoListFiller : ScreenElement {

		public DemoListItem prefabA;
		public DemoListItem prefabB;

		public List<DemoListItemData> dataItems;

		public ScreenList List{get; private set;}

		void Awake(){
			List = gameObject.GetComponentInChildren<ScreenList>();
			FillList();
		}

		void FillList(){
			for(int i = 0; i < dataItems.Count; i++){
				DemoListItem prefab = dataItems[i].useB ? prefabB : prefabA;
				DemoListItem item = Instantiate<DemoListItem>(prefab, List.ScrollViewContents);
				item.InitItem(dataItems[i]);
				List.AddListItem(item.UiTransform);
			}
		}
	}
}
