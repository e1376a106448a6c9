/*
 * Lets several callers scale one object at once. Each caller holds a MultiScaleSize factor, and
 * every frame the product of all factors becomes the uniform local scale.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GARDEREL.Utility.GeneralUtility {
	public class MultiScaleSize{
		public float Size;

	}

	public class MultiScale : MonoBehaviour {

		protected List<MultiScaleSize> sizes;

		void Awake(){
			sizes = new List<MultiScaleSize>();
			// The object's starting x scale is the first factor, so later factors multiply it
			// instead of replacing it.
			AddNewScaleSize(transform.localScale.x);
		}

		public MultiScaleSize AddNewScaleSize(float scale = 1f){
			if(sizes == null){
				sizes = new List<MultiScaleSize>();
			}
			MultiScaleSize newSize = new MultiScaleSize{Size = scale};
			sizes.Add(newSize);
			return newSize;
		}

		public void RemoveScaleSize(MultiScaleSize size){
			if(sizes.Contains(size)){
				sizes.Remove(size);
			}
		}

		void Update(){
			float newScale = 1f;
			for(int i = 0; i < sizes.Count; i++){
				newScale *= sizes[i].Size;
			}
			if(transform.localScale.x != newScale){
				transform.localScale = Vector3.one * newScale;
			}
		}
	}
}
