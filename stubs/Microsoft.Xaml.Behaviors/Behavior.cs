// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package (not served here): only what LordaRex's
// behaviors and the chat views use. Written from those callers.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Attaches to one object. A Freezable (Animatable), so bindings on a behavior's dependency
    /// properties find the DataContext of the object it sits on.
    /// </summary>
    public abstract class Behavior : Animatable
    {
        private DependencyObject associatedObject;

        protected DependencyObject AssociatedObjectBase => associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (associatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached.");
            }

            associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            if (associatedObject == null)
            {
                return;
            }

            OnDetaching();
            associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject => (T)AssociatedObjectBase;
    }
}
