// Stand-in for Internet Explorer's COM interop types: the interfaces, events and delegates that
// MyWebBrowser calls, under their own names. There is no COM here, so nothing implements them.

namespace mshtml
{
    public interface IHTMLDocument2
    {
        string title { get; }
        string url { get; }
        IHTMLElement body { get; }
        IHTMLElementCollection forms { get; }
        object Script { get; }
    }

    public interface IHTMLElement
    {
        int offsetLeft { get; }
        int offsetTop { get; }
        int offsetWidth { get; }
        int offsetHeight { get; }
    }

    public interface IHTMLElementCollection
    {
        object item(object name, object index);
    }

    public interface IHTMLFormElement
    {
        int length { get; }
        object elements { get; }
        object item(object name, object index);
    }

    /// <summary>
    /// Read-only here; in the real mshtml interface name and value can also be set.
    /// </summary>
    public interface IHTMLInputElement
    {
        string name { get; }
        string value { get; }
    }
}

namespace SHDocVw
{
    public interface IWebBrowser2
    {
        object Document { get; }
    }

    public delegate void DWebBrowserEvents2_WindowClosingEventHandler(bool IsChildWindow, ref bool Cancel);
    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object pDisp, ref object URL);
    public delegate void DWebBrowserEvents2_TitleChangeEventHandler(string Text);

    public interface DWebBrowserEvents2_Event
    {
        event DWebBrowserEvents2_WindowClosingEventHandler WindowClosing;
        event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
        event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
    }
}
