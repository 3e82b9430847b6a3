namespace BrareTra.Common.WPF
{
    /// <summary>
    /// Base of the view models that a <see cref="BaseWindow"/> shows.
    /// </summary>
    public abstract class BaseViewModel : BaseChangeModel
    {
        #region Virtual Methods

        /// <summary>
        /// Asked by the window before it closes.
        /// </summary>
        /// <returns>false to keep the window open.</returns>
        public virtual bool HandleWindowClosing()
        {
            return true;
        }

        #endregion
    }
}
