	/*
	 * A menu screen that slides in or out horizontally and reports each stage of the transition
	 * through events. Push and Pop set state to appearing or disappearing and raise the matching
	 * "will" event. They then either tween the view across one UI width or finish at once. The
	 * finish handlers set the final state and raise the "did" event; Pop also resets the position
	 * and deactivates the object. Callers such as Menus poll state to wait until a transition has
	 * finished.
	 */
	using UnityEngine;
	
	
	public class MenuView : MonoBehaviour
	{
		public State state;
		public delegate void MenuViewEventHandler();
		public event MenuViewEventHandler OnViewWillAppear;
		public event MenuViewEventHandler OnViewDidAppear;
		public event MenuViewEventHandler OnViewWillDisappear;
		public event MenuViewEventHandler OnViewDidDisappear;
		
		public enum AnimationType
		{
			none,
			left,
			right
		}
		
		public enum State
		{
			disappeared,
			appearing,
			appeared,
			disappearing
		}
		
		public enum EventEnum
		{
			willAppear,
			didAppear,
			willDisappear,
			didDisappear
		}
		

		public void Push(AnimationType animationType)
		{
			state = State.appearing;
			gameObject.SetActive(true);
			
			if(OnViewWillAppear != null)
				OnViewWillAppear();
			// With no animation, or outside play mode, the view finishes within this call, so
			// state is already appeared on return.
			if(animationType != AnimationType.none && Application.isPlaying)
			{
				// Sliding left enters from the right: with manualWidth 1280, the view starts at
				// x=1280 and tweens to 0.
				Vector3 fromPosition = (animationType == AnimationType.left) ? Vector3.right * UIRoot.list[0].manualWidth : Vector3.left * UIRoot.list[0].manualWidth;
				TweenMenuView(0.5f, fromPosition, Vector3.zero, OnFinishedPush);
			}
			else
			{
				OnFinishedPush();
			}
		}
		
		private void OnFinishedPush()
		{
			state = State.appeared;
			if(OnViewDidAppear != null)
				OnViewDidAppear();
		}
		
		public void Pop(AnimationType animationType)
		{
			state = State.disappearing;
			if(OnViewWillDisappear != null)
				OnViewWillDisappear();
			if(animationType != AnimationType.none && Application.isPlaying)
			{
				// Sliding left exits to the left: with width 1280 the view moves from 0 to
				// x=-1280, mirroring how Push enters.
				Vector3 toPosition = (animationType == AnimationType.left) ? Vector3.left * UIRoot.list[0].manualWidth : Vector3.right * UIRoot.list[0].manualWidth;
				TweenMenuView(0.5f, Vector3.zero, toPosition, OnFinishedPop);
			}
			else
			{
				OnFinishedPop();
			}
		}
		
		private void OnFinishedPop()
		{
			// Clears the offset left by the slide-out so a later Push without animation shows the
			// view in place.
			transform.localPosition = Vector3.zero;
			
			state = State.disappeared;
			if(OnViewDidDisappear != null)
				OnViewDidDisappear();
			gameObject.SetActive(false);
		}
		
		private void TweenMenuView(float duration, Vector3 fromPosition, Vector3 toPosition, EventDelegate.Callback onFinished)
		{
			// Reuses one tween per view; the callback of a slide still running is dropped, so only
			// the newest slide finishes the view.
			TweenPosition tween = NGUITools.AddMissingComponent<TweenPosition>(gameObject);
			tween.ResetToBeginning();
			tween.onFinished.Clear();
			tween.from = fromPosition;
			tween.to = toPosition;
			tween.duration = duration;
			EventDelegate.Add(tween.onFinished, onFinished, true);
			tween.animationCurve = Menus.instance.slideAnimationCurve;
			tween.PlayForward();
		}
	}
