/*
 * Holds EBNF terms in an observable collection whose read-only state is a plain flag set through
 * SetReadOnlyFlag; IsReadOnly reports that flag, and CheckReadOnly turns it into an
 * InvalidOperationException with the same message used when setting a property on a compiled
 * grammar node.
 */
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
    internal class EbnfTermCollection : SimpleObservableCollection<EbnfTerm>
    {
        private bool readOnlyFlag;

        [System.Runtime.CompilerServices.SpecialName]
        internal bool GetReadOnlyFlag()
        {
            return this.readOnlyFlag;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetReadOnlyFlag(bool value)
        {
            this.readOnlyFlag = value;
        }

        protected override void CheckReadOnly()
        {
            // The flag starts false, so a new collection stays writable until
            // SetReadOnlyFlag(true) is called.
            if (this.IsReadOnly)
                throw new System.InvalidOperationException(QuaneniaSoftware.Products.Text.LLParser.SR.GetString(QuaneniaSoftware.Products.Text.LLParser.SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
        }

        public override bool IsReadOnly
        {
            get
            {
                return this.GetReadOnlyFlag();
            }
        }
    }
}
