/*
 * Gives the base class a fixed set of answers: five flag overrides return false, three return true
 * and Q0Z returns null. Two helpers pick a CLR type from a literal suffix by testing its ending
 * against fixed strings, ignoring case.
 */
using System;
using QuaneniaSoftware.Text.Languages.DotNet.Reflection;

namespace QuaneniaSoftware.Internal {
	internal class DefaultLanguageFeatures : PH {
		public DefaultLanguageFeatures(IProjectAssembly pa)
			: base(pa) {
		}
		#region Overrides
		public override bool c0v() { return false; }
		public override bool o0Y() { return false; }
		public override bool J0K() { return false; }
		public override bool k06() { return false; }
		public override bool r0X() { return false; }
		public override bool W0w() { return true; }
		public override bool Y0j() { return true; }
		/// <summary>
		/// The tests run in order and the first matching ending wins, so a suffix that ends in two
		/// of the checked strings gets the earlier type; an empty or unmatched suffix gives int.
		/// </summary>
		protected override System.Type r0T(string suffix) {
			if (string.IsNullOrEmpty(suffix))
				return typeof(int);
			if (suffix.EndsWith(xDG.meb(28110), StringComparison.OrdinalIgnoreCase))
				return typeof(ulong);
			if (suffix.EndsWith(xDG.meb(54886), StringComparison.OrdinalIgnoreCase))
				return typeof(ulong);
			if (suffix.EndsWith(xDG.meb(28124), StringComparison.OrdinalIgnoreCase))
				return typeof(long);
			if (suffix.EndsWith(xDG.meb(54894), StringComparison.OrdinalIgnoreCase))
				return typeof(uint);
			return typeof(int);
		}
		/// <summary>
		/// A null, empty or unmatched suffix falls back to double.
		/// </summary>
		protected override System.Type u0G(string suffix) {
			if (string.IsNullOrEmpty(suffix))
				return typeof(double);
			if (suffix.EndsWith(xDG.meb(28130), StringComparison.OrdinalIgnoreCase))
				return typeof(float);
			if (suffix.EndsWith(xDG.meb(54900), StringComparison.OrdinalIgnoreCase))
				return typeof(decimal);
			return typeof(double);
		}
		public override string Q0Z() { return null; }
		public override bool g0J() { return true; }
		#endregion
	}
}
