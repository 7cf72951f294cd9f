namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;

using System;
using QuaneniaSoftware.Text.Utility;

/// <summary>
/// Represents the manager for adornments in a <see cref="ITextView"/>.
/// </summary>
public abstract class AdornmentManagerBase<TView> : IAdornmentManager
	where TView : ITextView
{
	/// <summary>
	/// The values are distinct bits so one field can hold every state at once, and the numbers
	/// themselves carry no other meaning.
	/// </summary>
	[Flags]
	private enum ManagerStates
	{
		IsActive = 2,
		IsForLanguage = 4,
		IsOpen = 1
	}

	private IAdornmentLayer adornmentLayer;
	private AdornmentManagerBase<TView>.StateSet states;
	private TView view;

	/// <summary>
	/// Initializes a new instance of the <see cref="AdornmentManagerBase"/> class.
	/// </summary>
	/// <param name="view">An object implementing <see cref="ITextView"/>.</param>
	/// <param name="layerDefinition">The <see cref="AdornmentLayerDefinition"/> to associate the manager with.</param>
	protected AdornmentManagerBase(TView view, AdornmentLayerDefinition layerDefinition)
		: this(view, layerDefinition, true)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AdornmentManagerBase"/> class.
	/// </summary>
	/// <param name="view">An object implementing <see cref="ITextView"/>.</param>
	/// <param name="layerDefinition">The <see cref="AdornmentLayerDefinition"/> to associate the manager with.</param>
	/// <param name="isForLanguage">Indicates if this service is for a language.</param>
	protected AdornmentManagerBase(TView view, AdornmentLayerDefinition layerDefinition, bool isForLanguage)
	{
		// The state set is created before the null checks, and the open flag is only set after
		// both arguments pass.
		this.states = new AdornmentManagerBase<TView>.StateSet();
		if ((object)view == null)
		{
			throw new ArgumentNullException("view");
		}
		if (layerDefinition == null)
		{
			throw new ArgumentNullException("layerDefinition");
		}
		this.View = view;
		this.states.Set(AdornmentManagerBase<TView>.ManagerStates.IsForLanguage, isForLanguage);
		this.states.Set(AdornmentManagerBase<TView>.ManagerStates.IsOpen, true);
		// The layer is resolved once here, and every adornment this manager adds or removes later
		// goes through it.
		this.adornmentLayer = view.GetAdornmentLayer(layerDefinition);
		view.Closed += new EventHandler(this.OnViewClosed);
		// Only a manager made for a language listens for document or language changes, because
		// either change ends its use; a manager made for the view alone lives until the view
		// closes.
		if (this.states.IsSet(AdornmentManagerBase<TView>.ManagerStates.IsForLanguage))
		{
			view.SyntaxEditor.DocumentChanged += new EventHandler<EditorDocumentChangedEventArgs>(this.OnSyntaxEditorDocumentChanged);
			view.SyntaxEditor.DocumentLanguageChanged += new EventHandler<EditorDocumentLanguageChangedEventArgs>(this.OnSyntaxEditorDocumentLanguageChanged);
		}
	}

	ITextView IAdornmentManager.View
	{
		get
		{
			return this.View;
		}
	}

	/// <summary>
	/// Replacing the document closes the manager, so a new one must be created for the new
	/// document.
	/// </summary>
	private void OnSyntaxEditorDocumentChanged(object sender, EditorDocumentChangedEventArgs e)
	{
		this.Close();
	}

	private void OnSyntaxEditorDocumentLanguageChanged(object sender, EditorDocumentLanguageChangedEventArgs e)
	{
		this.Close();
	}

	private void OnViewClosed(object sender, EventArgs e)
	{
		this.Close();
	}

	/// <summary>
	/// Any property entry that maps to this manager is dropped, so a singleton lookup by key cannot
	/// hand back a closed manager.
	/// </summary>
	private void RemoveFromProperties(PropertyDictionary properties)
	{
		if (properties != null)
		{
			// Entries are removed while the key collection is being enumerated; this relies on the
			// behavior of the property dictionary, which is not shown.
			foreach (object key in properties.Keys)
			{
				object value;
				if (properties.TryGetValue(key, out value) && value == this)
				{
					properties.Remove(key);
				}
			}
		}
	}

	/// <summary>
	/// Gets a reference to the <see cref="IAdornmentLayer"/> the manager is associated with.
	/// </summary>
	/// <value>A reference to the <see cref="IAdornmentLayer"/> the manager is associated with.</value>
	/// <remarks>
	/// Consider using the <see cref="AdornmentManagerProvider{TManager}"/> along with a singleton key to load
	/// an instance of an adornment manager once per view.  This property provides the link between the
	/// manager and the layer being managed.
	/// </remarks>
	public IAdornmentLayer AdornmentLayer
	{
		get
		{
			return this.adornmentLayer;
		}
	}

	/// <summary>
	/// Closes the manager.
	/// </summary>
	public void Close()
	{
		// The open flag makes closing happen only once, whether it comes from the view, the
		// document, the language or a caller.
		if (this.states.IsSet(AdornmentManagerBase<TView>.ManagerStates.IsOpen))
		{
			// The flag is cleared before any handler is removed, so a close that starts again from
			// inside the code below does nothing.
			this.states.Set(AdornmentManagerBase<TView>.ManagerStates.IsOpen, false);
			this.View.Closed -= new EventHandler(this.OnViewClosed);
			// These handlers are removed under the same condition that added them in the
			// constructor.
			if (this.states.IsSet(AdornmentManagerBase<TView>.ManagerStates.IsForLanguage))
			{
				this.View.SyntaxEditor.DocumentChanged -= new EventHandler<EditorDocumentChangedEventArgs>(this.OnSyntaxEditorDocumentChanged);
				this.View.SyntaxEditor.DocumentLanguageChanged -= new EventHandler<EditorDocumentLanguageChangedEventArgs>(this.OnSyntaxEditorDocumentLanguageChanged);
			}
			// Deactivating during close raises the active change callback before the closed
			// callback, but only if the manager was active.
			this.IsActive = false;
			this.RemoveFromProperties(this.View.Properties);
			this.OnClosed();
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the manager is active.
	/// </summary>
	/// <value>
	/// The value <c>true</c> if the manager is active; otherwise, <c>false</c>.
	/// </value>
	public bool IsActive
	{
		get
		{
			return this.states.IsSet(AdornmentManagerBase<TView>.ManagerStates.IsActive);
		}
		set
		{
			// The callback runs only when the value really changes, so setting the same value
			// twice raises it once.
			if (this.states.IsSet(AdornmentManagerBase<TView>.ManagerStates.IsActive) != value)
			{
				this.states.Set(AdornmentManagerBase<TView>.ManagerStates.IsActive, value);
				this.OnIsActiveChanged();
			}
		}
	}

	/// <summary>
	/// Occurs after the manager is closed.
	/// </summary>
	protected virtual void OnClosed()
	{
	}

	/// <summary>
	/// Occurs after the <see cref="IsActive"/> property is changed.
	/// </summary>
	protected virtual void OnIsActiveChanged()
	{
	}

	/// <summary>
	/// Gets the view the manager is associated with.
	/// </summary>
	/// <value>
	/// The view the manager is associated with.
	/// </value>
	public TView View
	{
		get
		{
			return this.view;
		}
		private set
		{
			this.view = value;
		}
	}

	private class StateSet
	{
		private AdornmentManagerBase<TView>.ManagerStates flags;

		internal bool IsSet(AdornmentManagerBase<TView>.ManagerStates state)
		{
			// This test needs every bit of the given state, so it reads as "all set" when a
			// combined value is passed.
			return (this.flags & state) == state;
		}

		internal void Set(AdornmentManagerBase<TView>.ManagerStates state, bool value)
		{
			if (value)
			{
				this.flags |= state;
				return;
			}
			this.flags &= ~state;
		}
	}
}
