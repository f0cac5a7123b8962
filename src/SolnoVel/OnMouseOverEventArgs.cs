/*
 * Event data that carries the index under the mouse, stored by the constructor.
 */
using System;

namespace SolnoVel {
    public class OnMouseOverEventArgs : EventArgs {
        public int MouseOverIndex;
        public OnMouseOverEventArgs(int mouseOverIndex) {
            this.MouseOverIndex = mouseOverIndex;
        }
    }
}
