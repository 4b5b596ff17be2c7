/*
 * Base behavior that stores the control it is attached to and keeps its own BindingContext equal
 * to that control's, so bindings declared on the behavior resolve against the control's context.
 */
using System;
using Xamarin.Forms;

namespace companion_xamarin.Behaviors
{
	public class BehaviorBase<T> : Behavior<T> where T : BindableObject 
	{
		public T AssociatedObject { get; private set; }

		protected override void OnAttachedTo (T bindable)
		{
			base.OnAttachedTo (bindable);
			AssociatedObject = bindable;

			// A null context is not copied at attach time; the BindingContextChanged subscription
			// picks up any later assignment.
			if (bindable.BindingContext != null) {
				BindingContext = bindable.BindingContext;
			}

			bindable.BindingContextChanged += OnBindingContextChanged;
		}

		protected override void OnDetachingFrom (T bindable)
		{
			base.OnDetachingFrom (bindable);
			bindable.BindingContextChanged -= OnBindingContextChanged;
			// Unsubscribing before clearing AssociatedObject keeps the handler from running
			// against a cleared control.
			AssociatedObject = default(T);
		}

		void OnBindingContextChanged (object sender, EventArgs e)
		{
			OnBindingContextChanged ();
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			BindingContext = AssociatedObject.BindingContext;
		}
	}
}
