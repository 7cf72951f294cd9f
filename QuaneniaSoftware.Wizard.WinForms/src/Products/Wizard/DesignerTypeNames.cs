/*
 * Supplies designer type names as compile-time string constants, both as namespace-qualified names
 * and as assembly-qualified names that also give the design assembly, version, culture and public
 * key token.
 */
namespace QuaneniaSoftware.Products.Wizard
{
	/// <summary>
	/// Holds the full names of Quanenia component designers (for both short and assembly qualified names).
	/// </summary>
	public static class DesignerTypeNames
	{
        public const string WizardDesigner = "QuaneniaSoftware.Products.Wizard.Design.Designers.WizardDesigner";
        public const string WizardPageDesigner = "QuaneniaSoftware.Products.Wizard.Design.Designers.WizardPageDesigner";

		/// <summary>
		/// These strings must track the design assembly's identity, since each one embeds that
		/// assembly's version and key token.
		/// </summary>
		public static class AssemblyQualified
		{
			public const string WizardDesigner = "QuaneniaSoftware.Products.Wizard.Design.Designers.WizardDesigner, QuaneniaSoftware.Wizard.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
			public const string WizardPageDesigner = "QuaneniaSoftware.Products.Wizard.Design.Designers.WizardPageDesigner, QuaneniaSoftware.Wizard.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";
		}
	}

}
