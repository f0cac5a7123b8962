/*
 * Event data that carries the selected index as a public integer field set by the constructor.
 */
using System;

namespace SolnoVel {
    public class OnSelectEventArgs : EventArgs {
        public int SelectedIndex;
        public OnSelectEventArgs(int selectedIndex) {
            this.SelectedIndex = selectedIndex;
        }
    }
}
