/*
 * A WebBrowser subclass that hooks the native browser's events to fit itself and an optional
 * parent form to the loaded page, and to close that parent when the page asks to close the window.
 * Page data is read from inputs inside a form keyed "returnForm": "width" and "height" set the
 * size, "visibility" equal to "hidden" makes IsDisplayBrowserEnabled report false, and the
 * document title becomes Result on close. Every document access goes through the IWebBrowser2
 * reference stored in AttachInterfaces.
 */
using System;
using System.Windows.Forms;

        using mshtml;                                    // interop for MSHTML
        using SHDocVw;                                   // Interop for EXPLORER.EXE
using System.Reflection;

namespace SafeQUIClient.Dialogs
{
public class MyWebBrowser: System.Windows.Forms.WebBrowser
{
        /// <summary>
        /// Set only through the write-only Parent property; while it is null, a close request only
        /// sets the flag and resizing only affects this control.
        /// </summary>
        private Form parent = null;
        private bool closeWindow = false;
        private String result = "";
        private IWebBrowser2 axIWebBrowser2;

        public Form Parent
        {
            set
            {
                parent = value;
            }
        }

        public String Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }

        private void OnWindowClosing(bool isChildWindow, ref bool cancel)
        {
            // The native close is always cancelled; the flag lets callers poll IsCloseRequested,
            // and the title is captured as Result before the parent form closes.
            cancel = true;
            closeWindow = true;
            if(parent != null){
            	Result = GetBrowserResult();
            	parent.Close();
            }
        }

        private void OnDocumentComplete(object pDisp, ref object URL)
        {            
            UpdateWindowSize();

            mshtml.IHTMLFormElement form = GetSafeQFormElement();
            if (form == null) return;

            // Each input of the form with a non-null name and value is logged as a name/value
            // pair; other elements are skipped.
            for (int i = 0; i < form.length; i++)
        {        	
           mshtml.IHTMLInputElement property = form.item(i, Missing.Value) as mshtml.IHTMLInputElement;
        	if (property != null && property.name != null && property.value != null)
                System.Console.WriteLine(" - property {0}: {1}", property.name, property.value);
        }
    }


        private void OnTitleChange(string Text)
        {
            UpdateWindowSize();
        }

        


        /// <summary>
        /// Overrides AttachInterfaces to keep a reference to the 
        /// incoming ActiveX object. 
        /// </summary>
        /// <param name="nativeActiveXObject">An ActiveX object passed in by WebBrowser control. </param>
        protected override void AttachInterfaces(object nativeActiveXObject)
        {
            base.AttachInterfaces(nativeActiveXObject); 

            // Keep the IWebBrowser2 interface of the ActiveX object for later access to the document.
            axIWebBrowser2 = nativeActiveXObject as IWebBrowser2; 
            // The same COM object is cast to its event interface so the three handlers receive
            // close, document-complete and title-change events.
            DWebBrowserEvents2_Event webBrowserEvents = (DWebBrowserEvents2_Event)axIWebBrowser2;           
            webBrowserEvents.WindowClosing += OnWindowClosing;
            webBrowserEvents.DocumentComplete += OnDocumentComplete;
            webBrowserEvents.TitleChange += OnTitleChange;
        }
        
         

        /// <summary>
        /// Releases the reference to the underlying ActiveX object. 
        /// </summary>
        protected override void DetachInterfaces()
        {
            base.DetachInterfaces(); 
            // Cleared so the methods that check it return early once the native browser is gone.
            axIWebBrowser2 = null;            
        } 

        private String GetBrowserResult()
        {                      
                mshtml.IHTMLDocument2 doc = axIWebBrowser2.Document as mshtml.IHTMLDocument2;      
                if (doc != null)
                {
                	// The page title is the result string; an empty string is returned when no
                	// HTML document is loaded.
                	return doc.title;
                }
                return "";
        }


    /// <summary>
    /// Busca la informacion del formulario utilizado para validaciones web en SafeQ
    /// </summary>
    /// <returns>el objeto con la inforamcion, null si no hay</returns>
    private mshtml.IHTMLFormElement GetSafeQFormElement()
    {
        if (axIWebBrowser2 == null) return null;
        mshtml.IHTMLDocument2 doc = axIWebBrowser2.Document as mshtml.IHTMLDocument2;
        if (doc == null) return null;
        if (doc.forms == null) return null;
        mshtml.IHTMLElementCollection forms = doc.forms;
        if (forms == null) return null;

        // The form is looked up by the key "returnForm"; its elements collection is cast to the
        // form interface so inputs can be read by name or index, and any missing link yields null.
        mshtml.IHTMLFormElement returnForm = forms.item("returnForm", Missing.Value) as mshtml.IHTMLFormElement;
        if (returnForm == null) return null;

        if (returnForm.elements == null) return null;

        mshtml.IHTMLFormElement form = returnForm.elements as mshtml.IHTMLFormElement;
        return form;
    }

    /// <summary>
    /// Lee propiedades recibidas del navegador
    /// </summary>
    /// <param name="Property">La propiedad a leer, como parametro  lo mismo que el nombre</param>
    /// <returns>El valor de la propiedad, o cadena vacia si no esta disponible</returns>
    private String BrowserReadProperty(String Property)
    {
        String retVal = "";

        mshtml.IHTMLFormElement form = GetSafeQFormElement();
        if (form == null) return retVal;

        // Inputs are found by name; a missing form, input or value gives an empty string.
        mshtml.IHTMLInputElement fProperty = form.item(Property, Missing.Value) as mshtml.IHTMLInputElement;
        if (fProperty == null) return retVal;
        if (fProperty.value == null) return retVal;

        return fProperty.value;
}

        private void UpdateWindowSize()
        { 
  	      if (axIWebBrowser2 == null) return;
          mshtml.IHTMLDocument2 doc = axIWebBrowser2.Document as mshtml.IHTMLDocument2;
          if (doc == null) return ;

          bool windowSizeSet = false;
    	  System.Drawing.Size windowSize = new System.Drawing.Size();
    	  
    	  if(doc.body != null){ 
            // Body offsets are doubled to add equal margins on both sides: a body at left 8 with
            // width 400 gives a width of 416.
            int calcWidth = 2  * doc.body.offsetLeft + doc.body.offsetWidth;
            int calcHeight = 2 *  doc.body.offsetTop + doc.body.offsetHeight;

            // Measurements of 10 or less in either direction are ignored, leaving the
            // page-supplied values as the only source.
            if (calcWidth > 10 && calcHeight > 10)
    	    {
    	    	windowSize = new System.Drawing.Size(calcWidth, calcHeight);
    	    	windowSizeSet = true;
    	    }
    	  }
    	  
    	  // Check extra size properties provided by the page
    	  String reqWidth = BrowserReadProperty("width");
    	  String reqHeight = BrowserReadProperty("height");
    	  int reqWidthInt = 0;
    	  int reqHeightInt = 0;
  		
  		  // Page-supplied width and height override the body measurement, but only when both parse
  		  // as integers; one alone is ignored.
  		  if(Int32.TryParse(reqWidth, out reqWidthInt) && Int32.TryParse(reqHeight, out reqHeightInt))
  		  {
  		  	windowSizeSet = true;
  		  	windowSize = new System.Drawing.Size(reqWidthInt, reqHeightInt);
  		  }
    	  
    	  if (!windowSizeSet) return;
    	  
    	  // The parent's client area and this control are set to the same size.
    	  if (parent != null) parent.ClientSize = windowSize;
    	  this.ClientSize = windowSize;

}

    public bool IsNavigationSuccessfull()
    {
    	if(axIWebBrowser2 != null){
    		mshtml.IHTMLDocument2 doc = axIWebBrowser2.Document as mshtml.IHTMLDocument2;
			// Success means the document URL starts with "http" in any case, which also matches
			// https; file URLs fail this check.
			if (doc != null && doc.url != null && doc.url.ToLower().StartsWith("http"))
			{
				return true;
			}
		}
		return false;
	}

    public bool IsDisplayBrowserEnabled()
    {
    	if(IsNavigationSuccessfull() == false) return false;
    	if(BrowserReadProperty("visibility") == "hidden") return false;
    	return true;
	}

    public object ExecuteScript(String scriptName, object[] args)
    {
    	if(axIWebBrowser2 == null) return null;
    	mshtml.IHTMLDocument2 doc = axIWebBrowser2.Document as mshtml.IHTMLDocument2;
		if(doc == null) return null;
		object scriptObj = doc.Script;
		if(scriptObj == null) return null;
		
    	Type scriptType = scriptObj.GetType();
		// The named script function is invoked late-bound on the document's script object; its
		// return value is passed back as is, and null is returned when there is no document or
		// script object.
		return scriptType.InvokeMember(scriptName, BindingFlags.InvokeMethod, null, scriptObj, args);
	}


    public bool IsCloseRequested()
    {
    	return closeWindow;
    }


}
}
