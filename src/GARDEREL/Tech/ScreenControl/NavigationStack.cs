/*
 * Keeps the history of screens, oldest first and newest last, that back navigation searches and
 * each screen switch edits through UpdateStack. UpdateStack trims layers being reopened, appends
 * new screens, drops closed screens with nothing newer above them on their layer, and then trims
 * the caller's open list to one screen per layer. Searches read from the end, so the newest match
 * wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    [System.Serializable]
    public class NavigationStack
    {
        #region Fields and Properties ---

        /// <summary>
        /// Entries may stay after their screen closes, so being listed does not mean being open.
        /// </summary>
        public List<ScreenBase> Stack {
            get;
            private set;
        }

        #endregion

        #region Initialization ---

        public NavigationStack(){
            Stack = new List<ScreenBase>();
        }

        #endregion

        #region Searches ---

        /// <summary>
        /// Unlike GetScreenOnLayer, returns the newest entry whether or not it is open; null when
        /// the layer has none.
        /// </summary>
        public ScreenBase GetLastOfLayer(int layer){
            for(int i = Stack.Count - 1; i >= 0; i--){
                if(Stack[i].Layer == layer){
                    return Stack[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A null from matches any layer; otherwise only earlier entries on from's layer match.
        /// Example: with [A(layer 0), B(layer 1), C(layer 0)], GetPrevious(C) skips B and returns
        /// A, GetPrevious() returns B, and fewer than two entries give null.
        /// </summary>
        public ScreenBase GetPrevious(ScreenBase from = null){
            ScreenBase prev = null;

            if(Stack.Count >= 2){
                int layer = from == null ? -1 : from.Layer;
                // Without from, the search starts below the newest entry, the screen open now. If
                // from is not in the stack, IndexOf gives -1 and start becomes -2, so the result is
                // null.
                int start = from == null ? Stack.Count - 2 : Stack.IndexOf(from) - 1;
                int target = -1;

                for(int t = start; t >= 0; t--){
                    if(layer < 0 || Stack[t].Layer == layer){
                        target = t;
                        break;
                    }
                }

                if(target >= 0){
                    prev = Stack[target];
                }
            }

            return prev;
        }

        #endregion

        #region Getting Lists of Screens ---

        public List<ScreenBase> GetAllOfLayer(int layer){
            List<ScreenBase> of = new List<ScreenBase>();
            for(int i = 0; i < Stack.Count; i++){
                if(Stack[i].Layer == layer){
                    of.Add(Stack[i]);
                }
            }
            return of;
        }

        /// <summary>
        /// Results keep stack order; each entry is tested once, so repeats in layers add nothing
        /// twice.
        /// </summary>
        public List<ScreenBase> GetAllOfLayers(List<int> layers){
            List<ScreenBase> of = new List<ScreenBase>();
            for(int i = 0; i < Stack.Count; i++){
                if(layers.Contains(Stack[i].Layer)){
                    of.Add(Stack[i]);
                }
            }
            return of;
        }

        #endregion

        #region Stack Editing ---

        /// <summary>
        /// Order matters: the trim must see the stack before new screens are appended, the close
        /// step looks above each closing screen at entries just appended, and the duplicate step
        /// edits the caller's open list last. Returns 1 going forward, -1 when a listed screen
        /// reopens or nothing opens.
        /// </summary>
        public int UpdateStack(List<ScreenBase> open, List<ScreenBase> close){
            int switchType = UpdateStackWithOpening(open);
            AddOpeningToStack(open);
            RemoveClosingFromStack(open, close);
            ClearLayerDuplicates(open);

            return switchType;
        }

        /// <summary>
        /// Gets the last screen on a layer that is open.
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public ScreenBase GetScreenOnLayer(int layer){
            // Skips closed entries kept for back navigation, so an older open screen on the layer
            // can be returned.
            for(int i = Stack.Count - 1; i >= 0; i--){
                if(Stack[i].Layer == layer && Stack[i].IsOpen){
                    return Stack[i];
                }
            }
            return null;
        }

        #endregion

        #region Common ---

        /// <summary>
        /// Changes the stack with the opening screens. Returns direction of change.
        /// 1 = new, -1 = returning to a screen already in the stack or nothing opening
        /// </summary>
        /// <param name="open"></param>
        /// <returns></returns>
        private int UpdateStackWithOpening(List<ScreenBase> open){
            if(open == null || open.Count == 0){
                return -1;
            }

            int switchType = 1;

            // With several opening, each listed one marks its layer, which is cut from its lowest
            // such index upward, reopened screens included, for AddOpeningToStack to re-append.
            // Example: [A(0), B(1), C(0), D(1)] opening C and D leaves [A, B], then [A, B, C, D].
            if(open.Count > 1){
                List<int> handledLayers = new List<int>();
                List<int> lowestIndexForLayer = new List<int>();

                for(int i = 0; i < open.Count; i++){
                    int openIndex = Stack.IndexOf(open[i]);
                    if(openIndex != -1){
                        switchType = -1;
                        int layer = open[i].Layer;
                        int layerIndex = handledLayers.IndexOf(layer);
                        if(layerIndex == -1){
                            handledLayers.Add(layer);
                            lowestIndexForLayer.Add(openIndex);
                        }
                        else if(openIndex < lowestIndexForLayer[layerIndex]){
                            lowestIndexForLayer[layerIndex] = openIndex;
                        }
                    }
                }

                for(int i = 0; i < handledLayers.Count; i++){
                    for(int x = lowestIndexForLayer[i]; x < Stack.Count; x++){
                        if(Stack[x].Layer == handledLayers[i]){
                            Stack.RemoveAt(x);
                            // Stepping back after a removal keeps the shifted next entry from
                            // being skipped.
                            x--;
                        }
                    }
                }
            }
            else{
                // A single listed screen keeps its place and only later entries on its layer go:
                // [A(0), B(1), C(0)] reopening A leaves [A, B].
                int openIndex = Stack.IndexOf(open[0]);
                if(openIndex != -1){
                    switchType = -1;
                    int layer = open[0].Layer;
                    for(int i = openIndex + 1; i < Stack.Count; i++){
                        if(Stack[i].Layer == layer){
                            Stack.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }

            return switchType;
        }

        private void AddOpeningToStack(List<ScreenBase> open){
            for(int i = 0; i < open.Count; i++){
                if(!Stack.Contains(open[i])){
                    Stack.Add(open[i]);
                }
            }
        }

        /// <summary>
        /// A closing screen stays while a later entry on its layer is open or opening, remaining
        /// the back target below it: [A(0)] closing A while opening B(0) gives [A, B], and
        /// GetPrevious(B) returns A.
        /// </summary>
        private void RemoveClosingFromStack(List<ScreenBase> open, List<ScreenBase> close){
            if(close == null || close.Count == 0){ return; }

            for(int i = 0; i < close.Count; i++){
                bool stillOpen = false;

                int closeIndex = Stack.IndexOf(close[i]);
                if(closeIndex != -1){
                    int closeLayer = close[i].Layer;
                    for(int x = closeIndex + 1; x < Stack.Count; x++){
                        if(Stack[x].Layer == closeLayer){
                            if(Stack[x].IsOpen || open.Contains(Stack[x])){
                                stillOpen = true;
                                break;
                            }
                        }
                    }

                    if(!stillOpen){
                        Stack.RemoveAt(closeIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only the last screen per layer in the caller's open list: a repeat removes the
        /// earlier one, and i steps back to the shifted current screen, now the layer's kept entry.
        /// Example: [A(0), B(1), C(0)] becomes [B, C].
        /// </summary>
        private void ClearLayerDuplicates(List<ScreenBase> open){
            if(open != null){
                if(open.Count > 1){
                    List<int> layersInUse = new List<int>();
                    List<ScreenBase> screensInUse = new List<ScreenBase>();
                    for(int i = 0; i < open.Count; i++){
                        int openLayer = open[i].Layer;
                        int index = layersInUse.IndexOf(openLayer);
                        if(index == -1){
                            layersInUse.Add(openLayer);
                            screensInUse.Add(open[i]);
                        }
                        else{
                            open.Remove(screensInUse[index]);
                            i--;
                            screensInUse[index] = open[i];
                        }
                    }
                }
            }
        }

        #endregion
    }
}
