using System;

namespace JaldeNia.Threading.Progress
{
    /// <summary>
    /// Generic progress event handler delegate, marked serializable, taking any event argument
    /// type.
    /// </summary>
    [Serializable]
    public delegate void ProgressChangedEventHandler<TEventArgs>(object sender, TEventArgs e);
}
