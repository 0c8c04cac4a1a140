/*
 * Holds three Infragistics and diagnostics helpers that do not depend on one another. Two are UI
 * element creation filters. One removes the quick customize tool from the ribbon caption area
 * after its children are built. The other stops tab header areas from building their normal
 * children and puts a two-pixel line at their bottom edge instead. The third is a trace listener
 * that sends Write, WriteLine, TraceEvent and TraceData output to a TraceBrowser, and every
 * TraceEvent and TraceData overload ends in the string-message TraceEvent.
 */
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinToolbars;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DorroBex
{
    /// <summary>
    /// Removes the quick customize tool from the caption area of the ribbon.
    /// </summary>
    public class UTMCreationFilter : IUIElementCreationFilter
    {
        // Interface members
        void IUIElementCreationFilter.AfterCreateChildElements( UIElement parent )
        {
            // Only ribbon caption area elements are inspected, and every other parent keeps the
            // children the framework created.
            if ( parent is RibbonCaptionAreaUIElement )
            {
                for ( int i = 0; i < parent.ChildElements.Count; i++ )
                {
                    if ( parent.ChildElements[ i ] is QatQuickCustomizeToolUIElement )
                    {
                        // The loop returns right after the first match, so the index shift caused
                        // by RemoveAt never affects the loop, and at most one child is removed per
                        // call.
                        parent.ChildElements.RemoveAt( i );
                        return;
                    }
                }
            }
        }
        // ------------------------------------------------------------------------------
        bool IUIElementCreationFilter.BeforeCreateChildElements( UIElement parent )
        {
            // Returning false lets the default child creation run, which is what gives
            // AfterCreateChildElements the children to search.
            return false;
        }
    }
    
    /// <summary>
    /// This class is used to filter the creation of the UIElements.
    /// The tab header area is replaced by a thin line, so that the tab headers are hidden.
    /// </summary>
    public class HideTabHeaders : IUIElementCreationFilter
    {
        public HideTabHeaders()
        {
        }

        #region IUIElementCreationFilter Members

        public void AfterCreateChildElements( UIElement parent )
        {

        }

        public bool BeforeCreateChildElements( UIElement parent )
        {
            // Returning true for tab header areas tells the framework the filter has built their
            // children, which skips the default tab headers.
            if ( parent is Infragistics.Win.UltraWinTabControl.TabHeaderAreaUIElement )
            {
                Infragistics.Win.UltraWinTabControl.TabHeaderAreaUIElement ta = parent as Infragistics.Win.UltraWinTabControl.TabHeaderAreaUIElement;
                Infragistics.Win.UltraWinTabs.TabLineUIElement lineElem = new Infragistics.Win.UltraWinTabs.TabLineUIElement( parent, ta.TabManager );
                // The line spans the full width and covers the bottom two pixels, so an area at
                // (0, 0, 400, 24) gets a line at (0, 22, 400, 2).
                lineElem.Rect = new Rectangle( ta.Rect.X, ta.Rect.Y + ta.Rect.Height - 2, ta.Rect.Width, 2 );
                ta.ChildElements.Add( lineElem );

                return true;
            }

            // Other parents get their default children.
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Trace listener that forwards trace output to a TraceBrowser, adding the time, thread id and
    /// call stack taken from a TraceEventCache.
    /// </summary>
    public class HtmlTraceListener : TraceListener
    {
        /// <summary>
        /// Receives every message; it is set once in the constructor.
        /// </summary>
        private TraceBrowser m_browser;
        // ---------------------------------------------------------------------------
        public HtmlTraceListener( string name, TraceBrowser browser ) 
            : base( name )
        {
            m_browser = browser;
        }
        // ---------------------------------------------------------------------------
        public override void Write( string message )
        {
            // Plain writes carry no event cache, so a new one supplies the time, thread and call
            // stack, and Application.ProductName stands in as the source.
            var cache = new TraceEventCache();

            m_browser.AppendText( TraceBrowser.MessageType.Write, TraceOutputOptions, message,
                                   cache.DateTime, Application.ProductName,
                                   cache.ThreadId, cache.Callstack );
        }
        // ---------------------------------------------------------------------------
        public override void WriteLine( string message )
        {
            // Only WriteLine applies the global trace indent: IndentLevel 2 with IndentSize 4 adds
            // eight spaces, and Write sends its text unindented.
            message = new string(' ', Trace.IndentLevel * Trace.IndentSize) + message;
            var cache = new TraceEventCache();

            m_browser.AppendText( TraceBrowser.MessageType.WriteLine, TraceOutputOptions, message, 
                                   cache.DateTime, Application.ProductName, 
                                   cache.ThreadId, cache.Callstack );
        }
        // ---------------------------------------------------------------------------
        public override void TraceEvent( TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format,
                                          params object[] args ) 
        {
            // With null args the format string is passed on as is, so braces in it are not parsed,
            // while format "{0} done" with args {5} gives "5 done".
            string msg = args == null ? format : string.Format( System.Globalization.CultureInfo.InvariantCulture, format, args );
            TraceEvent( eventCache, source, eventType, id, msg );
        }
        // ---------------------------------------------------------------------------
        public override void TraceEvent( TraceEventCache eventCache, string source, TraceEventType eventType, int id )
        {
            // An event with only an id becomes text such as "Message 42" for id 42.
            string msg = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Message {0}", id );
            TraceEvent( eventCache, source, eventType, id, msg );
        }
        // ---------------------------------------------------------------------------
        public override void TraceEvent( TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message )
        {
            // With no Filter everything is forwarded, and a filter is given the final message with
            // null args and data.
            if ( Filter == null || Filter.ShouldTrace( eventCache, source, eventType, id, message, null, null, null ) )
            {
                // Events go through AppendMessage with a mapped message type, whereas Write and
                // WriteLine use AppendText.
                m_browser.AppendMessage( EventTypeToMessageType( eventType ),
                                           TraceOutputOptions, message,
                                           eventCache.DateTime, source,
                                           eventCache.ThreadId, eventCache.Callstack );
            }
        }
        // ---------------------------------------------------------------------------
        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            // A null data object becomes an empty message.
            string msg = data == null ? string.Empty : data.ToString();
            TraceEvent( eventCache, source, eventType, id, msg );
        }
        // ---------------------------------------------------------------------------
        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, params object[] data)
        {
            // Items are joined with ", ", so {1, "a"} becomes "1, a", while null or empty data
            // gives an empty message.
            string msg = string.Empty;
            if ( data != null && data.Length > 0 )
            {
                msg = data[0].ToString();
            }
            for ( int i = 1; data != null && i < data.Length; i++ )
            {
                msg = msg + ", " + data[i].ToString();
            }
            
            TraceEvent( eventCache, source, eventType, id, msg );
        }
        // ---------------------------------------------------------------------------
        protected TraceBrowser.MessageType EventTypeToMessageType( TraceEventType traceEventType )
        {
            switch ( traceEventType )
            {
                case TraceEventType.Verbose:
                    return TraceBrowser.MessageType.Verbose;

                case TraceEventType.Warning:
                    return TraceBrowser.MessageType.Warning;

                case TraceEventType.Error:
                    return TraceBrowser.MessageType.Error;

                case TraceEventType.Critical:
                    return TraceBrowser.MessageType.Critical;

                // Event types without a case of their own, such as Start or Stop, are shown as
                // Information.
                default:
                case TraceEventType.Information:
                    return TraceBrowser.MessageType.Information;
            }
        }
        // ---------------------------------------------------------------------------
    }
}
