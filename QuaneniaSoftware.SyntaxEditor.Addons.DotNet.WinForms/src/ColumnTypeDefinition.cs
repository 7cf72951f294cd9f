/*
 * Wraps a type definition so that members named "Column 1", "Column 2" and so on are replaced by
 * AE wrappers carrying the matching non-empty entry of a string list. The member set is built on
 * the first read of Members and then cached.
 */
namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal class ColumnTypeDefinition : Aiy 
	{
		public ColumnTypeDefinition(ITypeDefinition typeDefinition, IList<string> sortOrder) : base(typeDefinition)
		{
			this.sortOrder = sortOrder;
		}

		public override ITypeMemberDefinitionCollection Members
		{
			get
			{
				if (this.members == null)
				{
					this.members = new Hia();
					List<ITypeMemberDefinition> list = base.Members.ToList<ITypeMemberDefinition>();
					// A null list gives -1 and skips the loop. Entry i names member "Column i+1",
					// so entry 0 with text "Id" replaces "Column 1" at the same position.
					int i = (this.sortOrder != null) ? (this.sortOrder.Count - 1) : -1;
					while (i >= 0)
					{
						string text = this.sortOrder[i];
						if (!String.IsNullOrEmpty(text))
						{
							string memberName = String.Format("Column {0}", i + 1);
							int index = list.FindIndex(m => m.Name == memberName);
							if (index != -1)
							{
								ITypeMemberDefinition replacement = new AE(list[index], text);
								list.RemoveAt(index);
								list.Insert(index, replacement);
							}
						}
						i--;
					}
					foreach (ITypeMemberDefinition member in list)
					{
						this.members.Add(member);
					}
					this.members.cVh(true);
				}
				return this.members;
			}
		}

		private IList<string> sortOrder;
		private Hia members;
	}	
}
