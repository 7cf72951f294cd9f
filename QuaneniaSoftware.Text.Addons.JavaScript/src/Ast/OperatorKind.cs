namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast {
	/// <summary>
	/// Specifies the operator of a unary, binary or assignment expression.
	/// </summary>
	public enum OperatorKind {
		/// <summary>No operator has been set.</summary>
		Unknown,
		/// <summary><c>=</c>.</summary>
		Assignment,
		/// <summary><c>+=</c>.</summary>
		AdditionAssignment,
		/// <summary><c>-=</c>.</summary>
		SubtractionAssignment,
		/// <summary><c>*=</c>.</summary>
		MultiplicationAssignment,
		/// <summary><c>/=</c>.</summary>
		DivisionAssignment,
		/// <summary><c>%=</c>.</summary>
		ModulusAssignment,
		/// <summary><c>**=</c>.</summary>
		ExponentiationAssignment,
		/// <summary><c>&lt;&lt;=</c>.</summary>
		LeftShiftAssignment,
		/// <summary><c>&gt;&gt;=</c>.</summary>
		RightShiftAssignment,
		/// <summary><c>&gt;&gt;&gt;=</c>.</summary>
		ZeroFillRightShiftAssignment,
		/// <summary><c>&amp;=</c>.</summary>
		BitwiseAndAssignment,
		/// <summary><c>|=</c>.</summary>
		BitwiseOrAssignment,
		/// <summary><c>^=</c>.</summary>
		ExclusiveOrAssignment,
		/// <summary><c>&amp;&amp;=</c>.</summary>
		ConditionalAndAssignment,
		/// <summary><c>||=</c>.</summary>
		ConditionalOrAssignment,
		/// <summary><c>??=</c>.</summary>
		NullishCoalescingAssignment,
		/// <summary><c>||</c>.</summary>
		ConditionalOr,
		/// <summary><c>&amp;&amp;</c>.</summary>
		ConditionalAnd,
		/// <summary><c>??</c>.</summary>
		NullishCoalescing,
		/// <summary><c>|</c>.</summary>
		BitwiseOr,
		/// <summary><c>^</c>.</summary>
		ExclusiveOr,
		/// <summary><c>&amp;</c>.</summary>
		BitwiseAnd,
		/// <summary><c>==</c>.</summary>
		Equality,
		/// <summary><c>!=</c>.</summary>
		Inequality,
		/// <summary><c>===</c>.</summary>
		StrictEquality,
		/// <summary><c>!==</c>.</summary>
		StrictInequality,
		/// <summary><c>&lt;</c>.</summary>
		LessThan,
		/// <summary><c>&gt;</c>.</summary>
		GreaterThan,
		/// <summary><c>&lt;=</c>.</summary>
		LessThanOrEqual,
		/// <summary><c>&gt;=</c>.</summary>
		GreaterThanOrEqual,
		/// <summary><c>instanceof</c>.</summary>
		InstanceOf,
		/// <summary><c>in</c>.</summary>
		In,
		/// <summary><c>&lt;&lt;</c>.</summary>
		LeftShift,
		/// <summary><c>&gt;&gt;</c>.</summary>
		RightShift,
		/// <summary><c>&gt;&gt;&gt;</c>.</summary>
		ZeroFillRightShift,
		/// <summary>Binary <c>+</c>.</summary>
		Addition,
		/// <summary>Binary <c>-</c>.</summary>
		Subtraction,
		/// <summary><c>*</c>.</summary>
		Multiplication,
		/// <summary><c>/</c>.</summary>
		Division,
		/// <summary><c>%</c>.</summary>
		Modulus,
		/// <summary><c>**</c>.</summary>
		Exponentiation,
		/// <summary>Unary <c>+</c>.</summary>
		UnaryPlus,
		/// <summary>Unary <c>-</c>.</summary>
		UnaryMinus,
		/// <summary><c>!</c>.</summary>
		Negation,
		/// <summary><c>~</c>.</summary>
		OnesComplement,
		/// <summary>Prefix <c>++</c>.</summary>
		PreIncrement,
		/// <summary>Prefix <c>--</c>.</summary>
		PreDecrement,
		/// <summary>Postfix <c>++</c>.</summary>
		PostIncrement,
		/// <summary>Postfix <c>--</c>.</summary>
		PostDecrement,
		/// <summary><c>delete</c>.</summary>
		Delete,
		/// <summary><c>void</c>.</summary>
		Void,
		/// <summary><c>typeof</c>.</summary>
		TypeOf,
	}
}
