/*
 * MenuTransitionFinishedEventHandler.cs
 * This is the event handler delagate for the transition finished 
 * event fired by the UIComponent when its finished sliding on or off the screen.
 * 
 */
internal delegate void MenuTransitionFinishedEventHandler(object sender, System.EventArgs args);
