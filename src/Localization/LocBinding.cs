using Avalonia;
using Avalonia.Data;

namespace Garvora.UI.Localization;

/// <summary>
/// Live-rebinding helpers: bind an Avalonia property to a localized string that is re-read
/// on every <see cref="GarvoraLanguage.Changed"/>.
/// </summary>
public static class LocBinding
{
    /// <summary>A live observable over a string reference, re-read on every language change.</summary>
    public static IObservable<object?> Observe(string reference)
        => new LanguageObservable<object?>(() => Get(reference));

    /// <summary>The localized text for <paramref name="reference"/>, or the reference itself
    /// when it names no catalogue entry.</summary>
    public static string Get(string reference)
    {
        var resolved = GarvoraStrings.Resolve(reference);
        // An unresolved reference is shown verbatim rather than blank, so a wrong reference stays
        // visible on screen.
        return resolved is { } hit ? hit.Text.Get(hit.Language) : reference;
    }

    /// <summary>Binds <paramref name="property"/> to the localized <paramref name="reference"/>.</summary>
    public static T Loc<T>(this T target, AvaloniaProperty property, string reference)
        where T : AvaloniaObject
    {
        target.Bind(property, Observe(reference), BindingPriority.LocalValue);
        return target;
    }

    /// <summary>Binds <paramref name="property"/> to <paramref name="text"/>, re-evaluated on
    /// every language change.</summary>
    public static T Loc<T>(this T target, AvaloniaProperty property, Func<string> text)
        where T : AvaloniaObject
    {
        target.Bind(property, new LanguageObservable<object?>(() => text()), BindingPriority.LocalValue);
        return target;
    }

    /// <summary>An Avalonia-compatible <see cref="IObservable{T}"/> over the language bus: it
    /// emits once on subscribe (so the
    /// window shows the right language at first paint) and again on every
    /// <see cref="GarvoraLanguage.Changed"/>.</summary>
    public sealed class LanguageObservable<T> : IObservable<T>
    {
        private readonly Func<T> _value;

        public LanguageObservable(Func<T> value) => _value = value;

        public IDisposable Subscribe(IObserver<T> observer)
        {
            // Changed is static and this handler captures the observer, so the observer stays
            // reachable until the subscription is disposed. OnNext runs on whichever thread raises
            // Changed; nothing here moves it to the UI thread.
            EventHandler handler = (_, _) => observer.OnNext(_value());
            // Attach before the first emit so a change raised in between is not lost. The observer
            // may then receive the same value twice.
            GarvoraLanguage.Changed += handler;
            observer.OnNext(_value());
            return new Unsubscriber(() => GarvoraLanguage.Changed -= handler);
        }
    }

    private sealed class Unsubscriber : IDisposable
    {
        private Action? _dispose;
        public Unsubscriber(Action dispose) => _dispose = dispose;
        /// <summary>
        /// Exchange makes the detach run at most once, even when Dispose is called repeatedly or
        /// concurrently.
        /// </summary>
        public void Dispose() => Interlocked.Exchange(ref _dispose, null)?.Invoke();
    }
}
