/*
 * Drives a debug session of an LL parser over one code document, moving between the Stopped,
 * Running and Paused modes. Attach builds a DebuggerState from the document's language parser.
 * Start and the Step methods set the state's BreakTermStackLevel and then run its session, passing
 * this debugger so that the session can call NotifyBreak. The first run after a stop creates the
 * parser state; Stop and Detach discard it. Public method and property bodies lock syncRoot, and
 * because C# locks are reentrant, the nested calls into Mode and RunParser do not block.
 */
using System;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.Text.LLParser;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Debugging.Implementation
{
	public class Debugger : IDebugger
	{
		public event EventHandler ModeChanged;

		/// <summary>
		/// Resets the break level to 0 and switches to Paused only from Running, so a break that
		/// arrives after Stop leaves the mode unchanged.
		/// </summary>
		void IDebugger.NotifyBreak()
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				this.state.BreakTermStackLevel = 0;
				if (this.mode == DebuggerMode.Running)
				{
					this.Mode = DebuggerMode.Paused;
				}
			}
		}

		/// <summary>
		/// Only the first run after a stop builds the parser state. A missing language, parser,
		/// snapshot or reader makes it return silently with the mode unchanged, while a parser that
		/// yields no token reader throws.
		/// </summary>
		private void RunParser()
		{
			if (this.state.ParserState == null)
			{
				if (this.document.Language == null)
				{
					return;
				}
				ILLParser illParser = this.document.Language.GetService<IParser>() as ILLParser;
				if (illParser == null)
				{
					return;
				}
				ITextSnapshot snapshot = this.document.CurrentSnapshot;
				if (snapshot == null)
				{
					return;
				}
				ITextBufferReader reader = snapshot.GetReader(0).BufferReader;
				if (reader == null)
				{
					return;
				}
				ITokenReader tokenReader = illParser.CreateTokenReader(reader);
				if (tokenReader == null)
				{
					string message = SR.GetString(SRName.ExILLParserNoTokenReader);
					throw new InvalidOperationException(message);
				}
				tokenReader.Initialize();
				this.state.ParserState = new ParserState(illParser, tokenReader, new QuaneniaSoftware.Internal.AstNodeBuilder(tokenReader.LookAheadToken.StartOffset), snapshot);
				this.state.NotifyStart();
			}
			this.Mode = DebuggerMode.Running;
			// The mode becomes Running before Run is called, so that a NotifyBreak arriving
			// through the debugger passed in can switch it to Paused.
			this.state.GetSession().Run(this);
		}

		private void StopParsing()
		{
			this.Mode = DebuggerMode.Stopped;
			this.state.NotifyStop();
			this.state.ParserState = null;
		}

		/// <summary>
		/// Returns false and changes nothing when already attached, or when the document's language
		/// has no LL parser or no grammar.
		/// </summary>
		public bool Attach(ICodeDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException(ResourceStrings.GetString(1820));
			}
			object obj = this.syncRoot;
			bool result;
			lock (obj)
			{
				if (this.state != null)
				{
					result = false;
				}
				else if (document.Language == null)
				{
					result = false;
				}
				else
				{
					ILLParser illParser = document.Language.GetService<IParser>() as ILLParser;
					if (illParser == null)
					{
						result = false;
					}
					else
					{
						if (illParser.Grammar == null)
						{
							result = false;
						}
						else
						{
							// Compiles unless the grammar is already compiled and its result has
							// BreakRequested set.
							if (!illParser.Grammar.IsCompiled || !illParser.Grammar.GetCompiledGrammar().GetResult().BreakRequested)
							{
								illParser.Grammar.EnsureCompiled();
							}
							this.document = document;
							this.state = new DebuggerState(illParser);
							this.Mode = DebuggerMode.Stopped;
							result = true;
						}
					}
				}
			}
			return result;
		}

		public void Detach()
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				if (this.state != null)
				{
					if (this.state.ParserState != null)
					{
						this.StopParsing();
					}
					this.document = null;
					this.state = null;
					this.Mode = DebuggerMode.Stopped;
				}
			}
		}

		public bool IsAttached
		{
			get
			{
				object obj = this.syncRoot;
				bool result;
				lock (obj)
				{
					result = (this.state != null);
				}
				return result;
			}
		}

		public DebuggerMode Mode
		{
			get
			{
				object obj = this.syncRoot;
				DebuggerMode currentMode;
				lock (obj)
				{
					currentMode = this.mode;
				}
				return currentMode;
			}
			private set
			{
				object obj = this.syncRoot;
				lock (obj)
				{
					// Raises ModeChanged only on a real change, and raises it while holding the
					// lock, so handlers run under syncRoot.
					if (this.mode != value)
					{
						this.mode = value;
						this.OnModeChanged(EventArgs.Empty);
					}
				}
			}
		}

		protected virtual void OnModeChanged(EventArgs e)
		{
			if (this.ModeChanged != null)
			{
				this.ModeChanged(this, e);
			}
		}

		public void Pause()
		{
			lock (this.syncRoot)
			{
				if (this.document == null)
				{
					return;
				}
				if (this.mode == DebuggerMode.Running)
				{
					// Uses the same level as StepInto. Pause only sets the level and leaves the
					// mode alone.
					this.state.BreakTermStackLevel = int.MaxValue;
				}
			}
		}

		public bool Start()
		{
			object obj = this.syncRoot;
			bool result;
			lock (obj)
			{
				if (this.document == null)
				{
					result = false;
				}
				else if (this.mode != DebuggerMode.Running)
				{
					// Level 0 is also what NotifyBreak restores. From Stopped this starts a new
					// parse; from Paused it resumes the current one.
					this.state.BreakTermStackLevel = 0;
					this.RunParser();
					result = true;
				}
				else
				{
					result = true;
				}
			}
			return result;
		}

		public IDebuggerState State
		{
			get
			{
				object obj = this.syncRoot;
				IDebuggerState result;
				lock (obj)
				{
					result = this.state;
				}
				return result;
			}
		}

		public void StepInto()
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				if (this.document != null)
				{
					// Unlike StepOut and StepOver, this also works from Stopped, where it begins a
					// fresh parse.
					if (this.mode == DebuggerMode.Running)
					{
						return;
					}
					this.state.BreakTermStackLevel = int.MaxValue;
					this.RunParser();
				}
			}
		}

		public void StepOut()
		{
			lock (this.syncRoot)
			{
				if (this.document == null)
				{
					return;
				}
				if (this.mode == DebuggerMode.Paused)
				{
					// Sets the level one below the current term depth. With three terms on the
					// stack, StepOut stores 2 and StepOver stores 3.
					this.state.BreakTermStackLevel = this.state.TermStack.Count - 1;
					this.RunParser();
				}
			}
		}

		public void StepOver()
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				if (this.document != null && this.mode == DebuggerMode.Paused)
				{
					this.state.BreakTermStackLevel = this.state.TermStack.Count;
					this.RunParser();
				}
			}
		}

		public void Stop()
		{
			object obj = this.syncRoot;
			lock (obj)
			{
				if (this.mode != DebuggerMode.Stopped)
				{
					this.StopParsing();
				}
			}
		}

		public Debugger()
		{
			RuntimeInitializer.Initialize();
			this.syncRoot = new object();
		}

		private ICodeDocument document;

		private DebuggerMode mode;

		private object syncRoot;

		private DebuggerState state;
	}
}
