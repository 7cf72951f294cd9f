/*
 * Abstract base for wizard renderers. Subclasses draw each part of a wizard, and this class holds
 * four layout sizes in logical pixels: button container height, interior page header height,
 * interior page margin and separator height. The constructor sets each size to its default through
 * ResetAll(true). Each setter calls OnPropertyChanged only when the value actually changes. The
 * paired Reset and ShouldSerialize methods give each size a default that the component model's
 * designer pattern picks up by name.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
    using QuaneniaSoftware.UI.WinForms.Drawing;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Abstract base for wizard renderers: subclasses supply every drawing step, while this class holds the shared
    /// layout sizes with their defaults, reset and serialization rules.
    /// </summary>
    [TypeConverter(typeof(GenericExpandableNullableObjectConverter))]
    public abstract class WizardRenderer : UIRenderer, IWizardRenderer, IUIRenderer
    {
        /// <summary>
        /// Default 46; only the Reset and ShouldSerialize methods here refer to this value.
        /// </summary>
        private int wizardButtonContainerHeight;
        /// <summary>
        /// Default 58. The page container scales it with ScaleLogicalValue to get the height of the
        /// header of an interior page.
        /// </summary>
        private int wizardInteriorPageHeaderHeight;
        private int wizardInteriorPageMargin;
        /// <summary>
        /// Default 2. The page container draws the separator below an interior page header only
        /// when this is greater than zero, so 0 hides that separator.
        /// </summary>
        private int wizardSeparatorHeight;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardRenderer"/> class; every layout size starts at its default.
        /// </summary>
        /// <param name="colorScheme">The color scheme to use.</param>
        protected WizardRenderer(IWindowsColorScheme colorScheme) : base(colorScheme)
        {
            // The fields start at 0, so forcing the reset sets the three nonzero defaults. The
            // margin, whose default is already 0, causes no change notification.
            this.ResetAll(true);
        }

        /// <summary>
        /// The page container calls this with its whole client rectangle before drawing the
        /// separator.
        /// </summary>
        public abstract void DrawWizardBackground(PaintEventArgs e, Rectangle bounds, Wizard wizard);
        public abstract void DrawWizardButtonContainerBackground(PaintEventArgs e, Rectangle bounds, WizardButtonContainer buttonContainer);
        public abstract void DrawWizardExteriorPageBackground(PaintEventArgs e, Rectangle bounds, WizardPage page);
        public abstract void DrawWizardInteriorPageBackground(PaintEventArgs e, Rectangle bounds, WizardPage page);
        public abstract void DrawWizardInteriorPageHeaderBackground(PaintEventArgs e, Rectangle bounds, WizardInteriorPageHeader header);
        public abstract void DrawWizardInteriorPageHeaderForeground(PaintEventArgs e, Rectangle bounds, WizardInteriorPageHeader header);
        /// <summary>
        /// The bounds start at the header's bottom edge, span the container's width and have the
        /// scaled separator height.
        /// </summary>
        public abstract void DrawWizardSeparator(PaintEventArgs e, Rectangle bounds, Wizard wizard);
        /// <summary>
        /// The welcome page calls this with its own client rectangle; that page splits into
        /// watermark and content bounds itself.
        /// </summary>
        public abstract void DrawWizardWelcomePageBackground(PaintEventArgs e, Rectangle bounds, WizardWelcomePage page);

        [Description("The height of the button container."), Category("Appearance")]
        public int WizardButtonContainerHeight
        {
            get => 
                this.wizardButtonContainerHeight;
            // Skipping an unchanged value means assigning the default to a size already at its
            // default notifies no one.
            set
            {
                // Raises PropertyChanged only on a real change. Every layout setter below follows
                // this rule.
                if (this.wizardButtonContainerHeight != value)
                {
                    this.wizardButtonContainerHeight = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        [Description("The height of the interior page header."), Category("Appearance")]
        public int WizardInteriorPageHeaderHeight
        {
            get => 
                this.wizardInteriorPageHeaderHeight;
            set
            {
                if (this.wizardInteriorPageHeaderHeight != value)
                {
                    this.wizardInteriorPageHeaderHeight = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        [Description("The margin around the interior page content."), Category("Appearance")]
        public int WizardInteriorPageMargin
        {
            get => 
                this.wizardInteriorPageMargin;
            set
            {
                if (this.wizardInteriorPageMargin != value)
                {
                    this.wizardInteriorPageMargin = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        [Description("The height of the separators above the button container and below the interior page header."), Category("Appearance")]
        public int WizardSeparatorHeight
        {
            get => 
                this.wizardSeparatorHeight;
            set
            {
                if (this.wizardSeparatorHeight != value)
                {
                    this.wizardSeparatorHeight = value;
                    this.OnPropertyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Returns whether the object is a wizard renderer with the same layout sizes.
        /// </summary>
        /// <param name="obj">An object to compare to this instance.</param>
        public override bool Equals(object obj)
        {
            // Compares only the four layout sizes, so two renderers of different subclasses with
            // equal sizes count as equal.
            return (obj is WizardRenderer other)
                && (this.wizardButtonContainerHeight == other.wizardButtonContainerHeight)
                && (this.wizardInteriorPageHeaderHeight == other.wizardInteriorPageHeaderHeight)
                && (this.wizardInteriorPageMargin == other.wizardInteriorPageMargin)
                && (this.wizardSeparatorHeight == other.wizardSeparatorHeight);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode() => 
            base.GetHashCode();

        /// <summary>
        /// Resets each layout size when forced or when it is at its default.
        /// </summary>
        /// <param name="force">Whether to reset the sizes that were changed too.</param>
        protected virtual void ResetAll(bool force)
        {
            // With force false, a size that differs from its default is kept; a size already at
            // its default is set to that same value.
            if (force || !this.ShouldSerializeWizardButtonContainerHeight())
                this.ResetWizardButtonContainerHeight();
            if (force || !this.ShouldSerializeWizardInteriorPageHeaderHeight())
                this.ResetWizardInteriorPageHeaderHeight();
            if (force || !this.ShouldSerializeWizardInteriorPageMargin())
                this.ResetWizardInteriorPageMargin();
            if (force || !this.ShouldSerializeWizardSeparatorHeight())
                this.ResetWizardSeparatorHeight();
        }

        /// <summary>
        /// The default here must match the value tested in
        /// ShouldSerializeWizardButtonContainerHeight, or the designer would persist a default
        /// value.
        /// </summary>
        public virtual void ResetWizardButtonContainerHeight() => 
            this.WizardButtonContainerHeight = 46;

        public virtual void ResetWizardInteriorPageHeaderHeight() => 
            this.WizardInteriorPageHeaderHeight = 58;

        public virtual void ResetWizardInteriorPageMargin() => 
            this.WizardInteriorPageMargin = 0;

        public virtual void ResetWizardSeparatorHeight() => 
            this.WizardSeparatorHeight = 2;

        /// <summary>
        /// A true result makes the designer write the value out; for example, a height of 50 is
        /// serialized and 46 is not.
        /// </summary>
        public virtual bool ShouldSerializeWizardButtonContainerHeight() => 
            (this.WizardButtonContainerHeight != 46);

        public virtual bool ShouldSerializeWizardInteriorPageHeaderHeight() => 
            (this.WizardInteriorPageHeaderHeight != 58);

        public virtual bool ShouldSerializeWizardInteriorPageMargin() => 
            (this.WizardInteriorPageMargin != 0);

        /// <summary>
        /// Returns false only for exactly 2, the value that ResetWizardSeparatorHeight assigns.
        /// </summary>
        public virtual bool ShouldSerializeWizardSeparatorHeight() => 
            (this.WizardSeparatorHeight != 2);
    }
}
