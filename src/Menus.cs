	/*
	 * Singleton that switches between full-screen views and stacks pop-ups. Only one main view is
	 * current: ShowView pops the old one and pushes the new one with the same slide direction,
	 * while SelectView switches instantly by toggling active objects. Pop-ups form a stack in
	 * currentPopups with the newest at index 0. Showing a pop-up deactivates the previous top, and
	 * hiding one reactivates the new top. Hide pops a view in neither list without touching
	 * currentView.
	 */
	using UnityEngine;
	using System.Collections.Generic;
	
	public class Menus : MonoBehaviour
	{
		public static Menus instance;
		public List<MenuView> views; 								// A list of all main menu views.
		public List<MenuView> popups;								// A list of all pop-ups.
		
		public MenuView currentView;
		public List<MenuView> currentPopups = new List<MenuView>();
		
		// Main views
		public MenuView loadingView;
		public MenuView mainView;
		public MenuView ingameView;
		public MenuView resultView;
		public MenuView highscoreView;
		public MenuView choosePlayerView;
		
		// Sub views
		public MenuView facebookView;
		public MenuView joinView;
		public MenuView registerView;
		public MenuView tutorialView;
		
		
		public AnimationCurve slideAnimationCurve;
		

		private void Awake()
		{
			instance = this;
			
			// Hide all the pop-ups.
			for(int i = 0; i < popups.Count; i++)
			{
				// Each pop-up is popped with no animation, which raises its disappear events and
				// deactivates it; the stack is empty, so nothing is reactivated.
				HidePopup(popups[i]);
			}
			
			SelectView(loadingView);
		}
		
		private void Start () 
		{
			float newAspect = ((float)Screen.width / Screen.height);
			// Matches UI width to the screen aspect: height 720 on a 16:9 screen gives width 1280,
			// the distance views slide.
			UIRoot.list[0].manualWidth = Mathf.RoundToInt(UIRoot.list[0].manualHeight * newAspect);
		}
		
		public void ShowSlidingLeft(MenuView menuView)
		{
			ShowView(menuView, MenuView.AnimationType.left);
		}
		
		public void ShowSlidingRight(MenuView menuView)
		{
			ShowView(menuView, MenuView.AnimationType.right);
		}
		
		public void Show(MenuView menuView)
		{
			// Main views switch without animation; a view in neither list is ignored here.
			if(views.Contains(menuView))
			{
				ShowView(menuView, MenuView.AnimationType.none);
			}
			else if(popups.Contains(menuView))
			{
				ShowPopup(menuView);
			}
		}
		
		public void Hide(MenuView menuView)
		{
			if(popups.Contains(menuView))
			{
				HidePopup(menuView);
			}
			else if(!views.Contains(menuView))
			{
				HideSubView(menuView, MenuView.AnimationType.none);
			}
		}
		
		public void SelectView(MenuView menuView)
		{
			currentView = menuView;
			for(int i = 0; i < views.Count; i++)
			{
				views[i].gameObject.SetActive(views[i] == currentView);
			}
		}
		
		private void ShowView(MenuView menuView, MenuView.AnimationType animationType)
		{
			// Showing the current view again does nothing, so it is not popped and pushed back.
			if(currentView == menuView) return;
			
			if(currentView != null)
				currentView.Pop(animationType);
			
			currentView = menuView;
			currentView.Push(animationType);
		}
		
		private void ShowSubView(MenuView menuView, MenuView.AnimationType animationType)
		{
			menuView.Push(animationType);
		}
		
		private void HideSubView(MenuView menuView, MenuView.AnimationType animationType)
		{
			menuView.Pop(animationType);
		}
		
		private void ShowPopup(MenuView menuView)
		{
			// Re-showing the pop-up already on top does nothing.
			if(currentPopups.Count > 0 && currentPopups[0] == menuView)
				return;
			
			if(currentPopups.Count > 0)
				currentPopups[0].gameObject.SetActive(false);
			
			currentPopups.Insert(0, menuView);
			menuView.Push(MenuView.AnimationType.none);
		}
		
		private void HidePopup(MenuView menuView)
		{
			menuView.Pop(MenuView.AnimationType.none);
			// It is removed before reactivation so the revealed top is the next newest pop-up.
			currentPopups.Remove(menuView);
			
			if(currentPopups.Count > 0)
				currentPopups[0].gameObject.SetActive(true);		
		}
	}
