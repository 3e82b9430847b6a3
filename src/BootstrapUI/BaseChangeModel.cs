using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BrareTra.Common.WPF
{
    /// <summary>
    /// Base of the models that tell their views when one of their properties changes.
    /// </summary>
    public abstract class BaseChangeModel : INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Sets the field behind a property and raises <see cref="PropertyChanged"/> when its value changes.
        /// </summary>
        /// <param name="field">The field behind the property.</param>
        /// <param name="value">The new value.</param>
        /// <param name="verifyPropertyName">Whether to check that this object has a property of that name.</param>
        /// <param name="propertyName">The name of the property.</param>
        protected void ChangeNotifyProperty<T>(ref T field, T value, bool verifyPropertyName, string propertyName)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                this.OnPropertyChanged(propertyName, verifyPropertyName);
            }
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for a property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="verifyPropertyName">Whether to check that this object has a property of that name.</param>
        protected void OnPropertyChanged(string propertyName, bool verifyPropertyName)
        {
            if (verifyPropertyName && this.GetType().GetProperty(propertyName) == null)
            {
                throw new ArgumentException(String.Format("{0} has no property {1}.", this.GetType().Name, propertyName), "propertyName");
            }

            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
