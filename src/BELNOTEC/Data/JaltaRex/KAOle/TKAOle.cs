/*
 * Reads, writes and calls members of one COM automation object through late binding, following
 * dotted paths such as "Application.Document.Title". Init or the ComObject property sets the root
 * object FTypeCom. A dotted path is split into a TStringList of segments. Each segment before the
 * last is read as a property, and the last is read, set or invoked depending on the method. Reads
 * that AddToObjects starts from the root can store intermediate COM objects in FComList under
 * their dotted prefix, and the string-only GetProp overloads look there first. Replacing the root,
 * Assign and Dispose empty that cache, and the rest of the class forwards VCL component and object
 * members to the Borland helper classes.
 */
namespace BELNOTEC.Data.JaltaRex.KAOle
{
	using System.Reflection;

	using Borland.Delphi.System;
	using Borland.Vcl.Classes;
	using Borland.Vcl.SysUtils;
	using Borland.Vcl.Variants;

	using TComponent = System.ComponentModel.Component;

	/// <summary>
	/// Derives from System.ComponentModel.Component and gets VCL component behaviour such as name,
	/// tag, owner and streaming through the TComponentHelper calls further down. A new instance has
	/// no root object until Init runs or ComObject is set.
	/// </summary>
	public class TKAOle : System.ComponentModel.Component, System.IDisposable
	{
		/// <summary>
		/// COM class type that Init resolves from the ProgID. Assign copies it and Dispose sets it
		/// to null, while late-bound calls use the runtime type of FTypeCom.
		/// </summary>
		internal System.Type FType;

		/// <summary>
		/// Root object for every overload that takes no ComObject argument. Walks that AddToObjects
		/// starts from it are the only ones cached.
		/// </summary>
		public object FTypeCom;

		/// <summary>
		/// Cache of dotted paths: each string is a prefix such as "Application.Document", and its
		/// Objects slot holds the object that walk returned from FTypeCom.
		/// </summary>
		public TStringList FComList;

		/// <summary>
		/// The constructor sets this to true. Turning it off stops new entries, but entries already
		/// stored are still returned by the GetProp(string) overloads, because the cache lookup
		/// does not check this flag.
		/// </summary>
		public bool FCacheComObjects;

		/// <summary>
		/// Set at the end of Dispose so that a second call does nothing.
		/// </summary>
		private bool Disposed_;

		/// <summary>
		/// Runs the static constructor of Borland.Delphi.System.Unit before any TKAOle member is
		/// used, so the Delphi runtime unit is initialised first.
		/// </summary>
		static TKAOle()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.System.Unit).TypeHandle);
		}

		/// <summary>
		/// Only stores the flag; this setter neither fills nor clears the cache.
		/// </summary>
		internal void SetCacheComObjects([System.Runtime.InteropServices.In()] bool Value)
		{
			this.FCacheComObjects = Value;
		}

		/// <summary>
		/// Type.GetTypeFromProgID returns null for an unregistered ProgID instead of throwing, so
		/// the check turns that case into an exception that names the ProgID. Unlike SetTypeCom,
		/// this method leaves the cache as it is and overwrites FTypeCom directly.
		/// </summary>
		internal void Init(string ComServerName)
		{
			this.FType = System.Type.GetTypeFromProgID(ComServerName);

			if (this.FType == null)
				throw new System.Exception("Class not registered " + ComServerName);

			this.FTypeCom = System.Activator.CreateInstance(this.FType);
		}

		/*! @param   ComPropertyName : System.String */
		internal object GetObject(string ComPropertyName)
		{
			int I;
			object Result = null;

			// The whole path is looked up as one key, with no prefix matching, so
			// "Application.Document.Title" misses even when "Application.Document" is stored. Only
			// non-null objects are ever added, so a null result here means the path is not cached.
			I = this.FComList.IndexOf(ComPropertyName);

			if (I != -1)
				Result = this.FComList.get_Objects(I);

			return Result;
		}

		/*! @param   ComObject : System.Object
			@param   ComPropertyName : System.String
			@param   Parameters : System.Object[] */
		internal object GetObject(object ComObject, string ComPropertyName, params object[] Parameters)
		{
			// Parameters is never read in this overload.
			object Result;
			int I;
			TStringList L = new TStringList();

			try {
				// Replacing each dot with CR LF and assigning Text gives one list entry per
				// segment, so "Application.Document.Title" becomes three entries. An empty path
				// gives no entries, and ComObject comes back unchanged.
				L.Text = Borland.Vcl.SysUtils.Unit.StringReplace(ComPropertyName, ".", "\r\n", TReplaceFlags.@rfReplaceAll);

				Result = ComObject;

				// Each segment is read as a property with no arguments, and a null object ends the
				// walk with null. Nothing read on this path is added to the cache.
				for (I = 0; I <= L.Count - 1 && Result != null; I++)
					Result = Result.GetType().InvokeMember(
						L.get_Strings(I),
						BindingFlags.@GetProperty,
						null,
						Result,
						null);

				return Result;
			}
			finally {
				L.Free();
			}
		}

		/*! @param   ComObject : System.Object
			@param   ComPropertyName : System.String
			@param   Parameters : System.Object[] */
		internal object AddToObjects(object ComObject, string ComPropertyName, params object[] Parameters)
		{
			// Walks the path like GetObject but passes Parameters to the last segment and can
			// cache COM objects it meets on the way. It never reads the cache. A Parameters array
			// that holds exactly one null element stands for no arguments.
			object Result;
			TStringList L = new TStringList();
			int I;
			// FullName grows one segment at a time with dots between, so each key it produces is
			// the prefix walked so far.
			string FullName = "";

			try {
				L.Text = Borland.Vcl.SysUtils.Unit.StringReplace(ComPropertyName, ".", "\r\n", TReplaceFlags.@rfReplaceAll);

				Result = ComObject;

				// An empty path has Count 0, so it falls to the loop below, which runs zero times
				// and returns ComObject.
				if (L.Count == 1) {
					FullName = FullName + L.get_Strings(0);

					// With the no-arguments marker, the property is read with a null argument
					// array. Any other Parameters, including an empty array or null, is passed as
					// index arguments, and that result is not cached.
					if ((Parameters != null ? Parameters.Length : 0) == 1 && Parameters[0] == null) {
						Result = Result.GetType().InvokeMember(
							L.get_Strings(0),
							BindingFlags.@GetProperty,
							null,
							Result,
							null);

						// Only results whose runtime type is System.__ComObject are cached, so
						// plain values such as strings or numbers and null are never stored. A path
						// with one segment is cached under that segment, e.g. "Application". The
						// keys hold no root, so only a walk from FTypeCom is cached, once per key.
						if (this.FCacheComObjects && ComObject == this.FTypeCom && Result != null && (Result.GetType().ToString() == "System.__ComObject") && this.FComList.IndexOf(FullName) == -1)
							this.FComList.AddObject(FullName, Result);
					}
					else
						Result = Result.GetType().InvokeMember(
							L.get_Strings(0),
							BindingFlags.@GetProperty,
							null,
							Result,
							Parameters);
				}
				else
					for (I = 0; I <= L.Count - 1; I++) {
						// Example: for "Application.Document.Title", "Application" is read and
						// cached under "Application" and FullName becomes "Application.". Next,
						// "Document" is cached under "Application.Document". "Title" is read last,
						// and a string result is not stored.
						FullName = FullName + L.get_Strings(I);

						if (I < L.Count - 1) {
							Result = Result.GetType().InvokeMember(
								L.get_Strings(I),
								BindingFlags.@GetProperty,
								null,
								Result,
								null);

							// A null intermediate ends the walk with a null result, before GetType
							// would be called on it.
							if (Result == null)
								break;

							if (this.FCacheComObjects && ComObject == this.FTypeCom && (Result.GetType().ToString() == "System.__ComObject") && this.FComList.IndexOf(FullName) == -1)
								this.FComList.AddObject(FullName, Result);

							// The dot is appended only after a segment that is not the last, so no
							// key ends with a dot.
							FullName = FullName + ".";
						}
						else
							if ((Parameters != null ? Parameters.Length : 0) == 1 && Parameters[0] == null) {
								// Caching the last segment under the full path is what lets a
								// later GetProp(string) with that same path hit the cache.
								Result = Result.GetType().InvokeMember(
									L.get_Strings(I),
									BindingFlags.@GetProperty,
									null,
									Result,
									null);

								if (Result == null)
									break;

								if (this.FCacheComObjects && ComObject == this.FTypeCom && (Result.GetType().ToString() == "System.__ComObject") && this.FComList.IndexOf(FullName) == -1)
									this.FComList.AddObject(FullName, Result);
							}
							else {
								// With real arguments the last segment is read as an indexed
								// property, for example Item(1), and is never cached. Different
								// arguments on the same path therefore never share a key.
								Result = Result.GetType().InvokeMember(
									L.get_Strings(I),
									BindingFlags.@GetProperty,
									null,
									Result,
									Parameters);

								if (Result == null)
									break;
							}
					}

				return Result;
			}
			finally {
				L.Free();
			}
		}

		/// <summary>
		/// Every cache entry was reached from the old root, so the cache is cleared before the
		/// swap. Otherwise GetProp would return those objects for the new root.
		/// </summary>
		public void SetTypeCom([System.Runtime.InteropServices.In()] object Value)
		{
			ClearCache();

			TObjectHelper.Free(this.FTypeCom);
			this.FTypeCom = Value;
		}

		/*! @param   ComObject : System.Object
			@param   ComPropertyName : System.String
			@param   Parameters : System.Object[]
			@return  System.Object */
		public object GetProp(object ComObject, string ComPropertyName, params object[] Parameters)
		{
			// Skips the cache lookup, but AddToObjects still stores what it finds when ComObject
			// is the current FTypeCom.
			return AddToObjects(ComObject, ComPropertyName, Parameters);
		}

		/*! @param   ComObject : System.Object
			@param   ComPropertyName : System.String
			@return  System.Object */
		public object GetProp(object ComObject, string ComPropertyName)
		{
			// Passing a null typed as object makes params build a one-element array that holds
			// null, which is the no-arguments marker used throughout this class.
			object NoArguments = null;

			// Goes through GetObject, so this overload neither reads nor fills the cache, even
			// when ComObject is FTypeCom.
			return this.GetObject(ComObject, ComPropertyName, NoArguments);
		}

		/*! @param   ComPropertyName : System.String
			@param   Parameters : System.Object[]
			@return  System.Object */
		public object GetProp(string ComPropertyName, params object[] Parameters)
		{
			object Result;

			// On a cache hit, the stored object for the whole path is returned and Parameters is
			// not used.
			Result = this.GetObject(ComPropertyName);

			// On a miss, the path is walked from FTypeCom, which can fill the cache for later
			// calls.
			if (Result == null)
				Result = AddToObjects(this.FTypeCom, ComPropertyName, Parameters);

			return Result;
		}

		/*! @param   ComPropertyName : System.String
			@return  System.Object */
		public object GetProp(string ComPropertyName)
		{
			object Result;
			object NoArguments = null;

			// The first GetProp("Application.Document") walks the path and caches both prefixes. A
			// second call with the same path returns the stored object without any COM call.
			Result = this.GetObject(ComPropertyName);

			if (Result == null)
				Result = AddToObjects(this.FTypeCom, ComPropertyName, NoArguments);

			return Result;
		}

		/*! @param   ComObject : System.Object
			@param   ComPropertyName : System.String
			@param   Value : System.Object[]
			@return  System.Object */
		public object SetProp(object ComObject, string ComPropertyName,
				params object[] Value)
		{
			object Result = null;

			object Prop = null;
			int I;
			TStringList L;

			// Pos is 1-based and returns 0 when the name holds no dot, so 0 selects a direct set
			// on ComObject.
			I = Borland.Delphi.System.Unit.Pos(".", ComPropertyName);

			if (I == 0) {
				Prop = ComObject;

				// For SetProperty, InvokeMember takes the new value as the last element of the
				// argument array and any earlier elements as index arguments.
				Result = Prop.GetType().InvokeMember(ComPropertyName, BindingFlags.@SetProperty, null, Prop, Value);
			}
			else {
				L = new TStringList();

				try {
					L.Text = Borland.Vcl.SysUtils.Unit.StringReplace(ComPropertyName, ".", "\r\n", TReplaceFlags.@rfReplaceAll);

					// The last segment is the property to set and is removed from the list,
					// leaving only the segments to read. For "Application.Document.Title", the
					// method reads Application and Document and then sets Title.
					ComPropertyName = L.get_Strings(L.Count - 1);

					L.Delete(L.Count - 1);

					Prop = ComObject;

					for (I = 0; I <= L.Count - 1; I++) {
						// Intermediates are read directly and never come from or go into FComList.
						Prop = Prop.GetType().InvokeMember(L.get_Strings(I), BindingFlags.@GetProperty, null, Prop, null);

						// A null intermediate returns null with nothing set and no exception.
						if (Prop == null)
							return null;
					}

					Result = Prop.GetType().InvokeMember(ComPropertyName, BindingFlags.@SetProperty, null, Prop, Value);
				}
				finally {
					L.Free();
				}
			}

			return Result;
		}

		/*! @param   ComPropertyName : System.String
			@param   Value : System.Object[]
			@return  System.Object */
		public object SetProp(string ComPropertyName, params object[] Value)
		{
			object Result = null;

			object Prop = null;
			int I;
			TStringList L;

			I = Borland.Delphi.System.Unit.Pos(".", ComPropertyName);

			if (I == 0) {
				// Same steps as the ComObject overload, starting from FTypeCom. With FTypeCom
				// still null, the GetType call throws a NullReferenceException.
				Prop = this.FTypeCom;

				Result = Prop.GetType().InvokeMember(ComPropertyName, BindingFlags.@SetProperty, null, Prop, Value);
			}
			else {
				L = new TStringList();

				try {
					L.Text = Borland.Vcl.SysUtils.Unit.StringReplace(ComPropertyName, ".", "\r\n", TReplaceFlags.@rfReplaceAll);

					ComPropertyName = L.get_Strings(L.Count - 1);

					L.Delete(L.Count - 1);

					Prop = this.FTypeCom;

					for (I = 0; I <= L.Count - 1; I++) {
						Prop = Prop.GetType().InvokeMember(L.get_Strings(I), BindingFlags.@GetProperty, null, Prop, null);

						if (Prop == null)
							return null;
					}

					Result = Prop.GetType().InvokeMember(ComPropertyName, BindingFlags.@SetProperty, null, Prop, Value);
				}
				finally {
					L.Free();
				}
			}

			return Result;
		}

		/*! @param   ComObject : System.Object
			@param   ComObjectMethodName : System.String
			@param   Parameters : System.Object[]
			@return  System.Object */
		public object Call(object ComObject, string ComObjectMethodName,
				params object[] Parameters)
		{
			object Result = null;

			object Prop = null;
			TStringList L;
			int I;

			Prop = ComObject;

			int CharPos;

			// Defaults to the whole name, so a name without dots is invoked directly on ComObject.
			string CallFunctionName = ComObjectMethodName;

			CharPos = Borland.Delphi.System.Unit.Pos(".", ComObjectMethodName);

			// For "Documents.Open", the list yields "Documents" to read and "Open" to invoke. A
			// null intermediate makes the method return null without invoking anything.
			if (CharPos > 0) {
					L = new TStringList();

					try {
						L.Text = Borland.Vcl.SysUtils.Unit.StringReplace(ComObjectMethodName, ".", "\r\n", TReplaceFlags.@rfReplaceAll);

						CallFunctionName = L.get_Strings(L.Count - 1);

						L.Delete(L.Count - 1);

						for (I = 0; I <= L.Count - 1; I++) {
							Prop = Prop.GetType().InvokeMember(
								L.get_Strings(I),
								BindingFlags.@GetProperty,
								null,
								Prop,
								null);

							if (Prop == null)
								return null;
						}
					}
					finally {
						L.Free();
					}
				}

			// A lone null argument is read as the no-arguments marker and becomes a null argument
			// array, so a single null argument here always means no arguments.
			if ((Parameters != null ? Parameters.Length : 0) == 1 && Parameters[0] == null)
				Result = Prop.GetType().InvokeMember(
					CallFunctionName,
					BindingFlags.@InvokeMethod,
					null,
					Prop,
					null);
			else
				Result = Prop.GetType().InvokeMember(
					CallFunctionName,
					BindingFlags.@InvokeMethod,
					null,
					Prop,
					Parameters);

			return Result;
		}

		/*! @param   ComObject : System.Object
			@param   ComObjectMethodName : System.String
			@return  System.Object */
		public object Call(object ComObject, string ComObjectMethodName)
		{
			// Sends the no-arguments marker, so the method is invoked with no arguments.
			object NoArguments = null;

			return Call(ComObject, ComObjectMethodName, NoArguments);
		}

		/*! @param   ComObjectMethodName : System.String
			@param   Parameters : System.Object[]
			@return  System.Object */
		public object Call(string ComObjectMethodName,
				params object[] Parameters)
		{
			// Starts from FTypeCom. None of the Call overloads reads or fills the cache.
			return Call(this.FTypeCom, ComObjectMethodName, Parameters);
		}

		/*! @param   ComObjectMethodName : System.String
			@return  System.Object */
		public object Call(string ComObjectMethodName)
		{
			object NoArguments = null;

			return Call(this.FTypeCom, ComObjectMethodName, NoArguments);
		}

		public void ClearCache()
		{
			int I;

			// Each Objects slot is set to null before Clear, which drops the list's references to
			// the cached COM objects. No other release call is made on them here.
			for (I = 0; I <= this.FComList.Count - 1; I++)
				this.FComList.set_Objects(I, null);

			this.FComList.Clear();
		}

		/// <summary>
		/// Setting the property goes through SetTypeCom, so the cache is cleared and the old root
		/// is passed to TObjectHelper.Free. Browsable(false) hides the property from the designer's
		/// property grid.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public object ComObject
		{
			get
			{
				return this.FTypeCom;
			}
			[param: System.Runtime.InteropServices.In()]
			set
			{
				SetTypeCom(value);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public bool CacheComObjects
		{
			get
			{
				return this.FCacheComObjects;
			}
			[param: System.Runtime.InteropServices.In()]
			set
			{
				SetCacheComObjects(value);
			}
		}

		/// <summary>
		/// When Source is a TKAOle, its root, type, caching flag and cache are copied by reference,
		/// so both instances then hold the same COM objects. Any other source is passed to
		/// TPersistentHelper.Assign.
		/// </summary>
		public virtual void Assign(System.MarshalByRefObject Source)
		{
			int I;

			if (Source is TKAOle) {
				this.FType = null;
				this.FTypeCom = null;

				this.FType = (Source as TKAOle).FType;
				this.FTypeCom = (Source as TKAOle).FTypeCom;
				this.FCacheComObjects = (Source as TKAOle).FCacheComObjects;

				// This instance's cache is emptied first, and then TStringList.Assign copies the
				// source's keys together with their object references.
				for (I = 0; I <= this.FComList.Count - 1; I++)
					this.FComList.set_Objects(I, null);

				this.FComList.Clear();
				this.FComList.Assign((Source as TKAOle).FComList);
			}
			else
				TPersistentHelper.Assign(this, Source);
		}

		/// <summary>
		/// Runs the VCL component set-up with AOwner before the fields are set. Caching starts
		/// switched on, and no root exists until Init runs or ComObject is set.
		/// </summary>
		public TKAOle(TComponent AOwner)
		{
			TComponentHelper.Create(this, AOwner);
			this.FComList = new TStringList();
			this.FType = null;
			this.FTypeCom = null;
			this.FCacheComObjects = true;
		}

		/// <summary>
		/// The cache list is emptied and freed before the root object is passed to
		/// TObjectHelper.Free, and Disposed_ is set only after base.Dispose has run.
		/// </summary>
		public virtual void Dispose()
		{
			int I;

			if (! this.Disposed_) {
				for (I = 0; I <= this.FComList.Count - 1; I++)
					this.FComList.set_Objects(I, null);

				this.FComList.Free();

				this.FType = null;

				TObjectHelper.Free(this.FTypeCom);

				base.Dispose();

				this.Disposed_ = true;
			}
		}

		/// <summary>
		/// From here to the end, members forward to TComponentHelper, TPersistentHelper or
		/// TObjectHelper with this instance. This gives the class the Delphi component, persistent
		/// and object API without inheriting from those classes.
		/// </summary>
		[return: Borland.Vcl.Classes.TComponentName()]
		protected internal string GetName()
		{
			return TComponentHelper.GetName(this);
		}

		[System.Runtime.CompilerServices.SpecialName()]
		[return: Borland.Vcl.Classes.TComponentName()]
		public string get_Name()
		{
			return this.GetName();
		}

		protected internal virtual void SetName([System.Runtime.InteropServices.In()] [Borland.Vcl.Classes.TComponentName()] string NewName)
		{
			TComponentHelper.SetName(this, NewName);
		}

		[System.Runtime.CompilerServices.SpecialName()]
		public void set_Name([System.Runtime.InteropServices.In()] [Borland.Vcl.Classes.TComponentName()] string NewName)
		{
			this.SetName(NewName);
		}

		public bool stored_Name()
		{
			return TComponentHelper.stored_Name(this);
		}

		[return: Borland.Vcl.Variants.Variant()]
		protected internal object GetTag()
		{
			return TComponentHelper.GetTag(this);
		}

		/// <summary>
		/// The tag value is kept by TComponentHelper, not in a field of this class. Browsable(true)
		/// shows it in the designer's property grid.
		/// </summary>
		[Borland.Vcl.Variants.Variant()]
		[System.ComponentModel.Browsable(true)]
		public object Tag
		{
			[return: Borland.Vcl.Variants.Variant()]
			get
			{
				return this.GetTag();
			}
			[param: Borland.Vcl.Variants.Variant()]
			set
			{
				SetTag(value);
			}
		}

		protected internal void SetTag([Borland.Vcl.Variants.Variant()] object Value)
		{
			TComponentHelper.SetTag(this, Value);
		}

		protected internal void ChangeName([System.Runtime.InteropServices.In()] [Borland.Vcl.Classes.TComponentName()] string NewName)
		{
			TComponentHelper.ChangeName(this, NewName);
		}

		protected internal virtual void DefineProperties(TFiler Filer)
		{
			TComponentHelper.DefineProperties(this, Filer);
		}

		protected internal virtual void GetChildren(TGetChildProc Proc, TComponent Root)
		{
			TComponentHelper.GetChildren(this, Proc, Root);
		}

		protected internal virtual TComponent GetChildOwner()
		{
			return TComponentHelper.GetChildOwner(this);
		}

		protected internal virtual TComponent GetChildParent()
		{
			return TComponentHelper.GetChildParent(this);
		}

		protected internal virtual System.MarshalByRefObject GetOwner()
		{
			return TComponentHelper.GetOwner(this);
		}

		protected internal TComponentSite GetSiteObject()
		{
			return TComponentHelper.GetSiteObject(this);
		}

		protected internal void HandleDisposed(object Sender, System.EventArgs Args)
		{
			TComponentHelper.HandleDisposed(this, Sender, Args);
		}

		protected internal virtual void Loaded()
		{
			TComponentHelper.Loaded(this);
		}

		protected internal virtual void Notification(TComponent AComponent, TOperation Operation)
		{
			TComponentHelper.Notification(this, AComponent, Operation);
		}

		protected internal virtual void PaletteCreated()
		{
			TComponentHelper.PaletteCreated(this);
		}

		protected internal virtual void ReadState(TReader Reader)
		{
			TComponentHelper.ReadState(this, Reader);
		}

		protected internal void SetAncestor(bool Value)
		{
			TComponentHelper.SetAncestor(this, Value);
		}

		/// <summary>
		/// SetChildren carries a default value of true through DefaultParameterValue.
		/// </summary>
		protected internal void SetDesigning(bool Value, [System.Runtime.InteropServices.DefaultParameterValue(true)] bool SetChildren)
		{
			TComponentHelper.SetDesigning(this, Value, SetChildren);
		}

		protected internal void SetInline(bool Value)
		{
			TComponentHelper.SetInline(this, Value);
		}

		protected internal void SetDesignInstance(bool Value)
		{
			TComponentHelper.SetDesignInstance(this, Value);
		}

		protected internal virtual void SetChildOrder(TComponent Child, int Order)
		{
			TComponentHelper.SetChildOrder(this, Child, Order);
		}

		protected internal virtual void Updating()
		{
			TComponentHelper.Updating(this);
		}

		protected internal virtual void Updated()
		{
			TComponentHelper.Updated(this);
		}

		protected internal virtual void ValidateRename(TComponent AComponent, [System.Runtime.InteropServices.In()] string CurName, [System.Runtime.InteropServices.In()] string NewName)
		{
			TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
		}

		protected internal virtual void ValidateContainer(TComponent AComponent)
		{
			TComponentHelper.ValidateContainer(this, AComponent);
		}

		protected internal virtual void ValidateInsert(TComponent AComponent)
		{
			TComponentHelper.ValidateInsert(this, AComponent);
		}

		protected internal virtual void WriteState(TWriter Writer)
		{
			TComponentHelper.WriteState(this, Writer);
		}

		public void DestroyComponents()
		{
			TComponentHelper.DestroyComponents(this);
		}

		public void Destroying()
		{
			TComponentHelper.Destroying(this);
		}

		public virtual bool ExecuteAction(TBasicAction Action)
		{
			return TComponentHelper.ExecuteAction(this, Action);
		}

		public TComponent FindComponent([System.Runtime.InteropServices.In()] string AName)
		{
			return TComponentHelper.FindComponent(this, AName);
		}

		public void FreeNotification(TComponent AComponent)
		{
			TComponentHelper.FreeNotification(this, AComponent);
		}

		public void RemoveFreeNotification(TComponent AComponent)
		{
			TComponentHelper.RemoveFreeNotification(this, AComponent);
		}

		public virtual TComponent GetParentComponent()
		{
			return TComponentHelper.GetParentComponent(this);
		}

		public virtual string GetNamePath()
		{
			return TComponentHelper.GetNamePath(this);
		}

		public virtual bool HasParent()
		{
			return TComponentHelper.HasParent(this);
		}

		public void InsertComponent(TComponent AComponent)
		{
			TComponentHelper.InsertComponent(this, AComponent);
		}

		public void RemoveComponent(TComponent AComponent)
		{
			TComponentHelper.RemoveComponent(this, AComponent);
		}

		public virtual void SetParentComponent(TComponent Value)
		{
			TComponentHelper.SetParentComponent(this, Value);
		}

		public void SetSubComponent(bool IsSubComponent)
		{
			TComponentHelper.SetSubComponent(this, IsSubComponent);
		}

		public virtual bool UpdateAction(TBasicAction Action)
		{
			return TComponentHelper.UpdateAction(this, Action);
		}

		public bool IsImplementorOf([System.Runtime.InteropServices.In()] object I)
		{
			return TComponentHelper.IsImplementorOf(this, I);
		}

		public bool ReferenceInterface([System.Runtime.InteropServices.In()] object I, TOperation Operation)
		{
			return TComponentHelper.ReferenceInterface(this, I, Operation);
		}

		public static void ChangeComponentName(TComponent Instance, [System.Runtime.InteropServices.In()] string NewName)
		{
			TComponentHelper.ChangeComponentName(Instance, NewName);
		}

		public static void SetComponentParent(TComponent Instance, TComponent Parent)
		{
			TComponentHelper.SetComponentParent(Instance, Parent);
		}

		protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
		{
			TPersistentHelper.AssignTo(this, Dest);
		}

		public virtual IDesignerNotify GetRootDesigner()
		{
			return TPersistentHelper.GetRootDesigner(this);
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: Borland.Delphi.System.TAliasType(typeof(Borland.Delphi.System.TClass))]
		public TClass ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// These static members take the class-reference object TKAOle_C as Self instead of an
		/// instance.
		/// </summary>
		public static string ClassName(TKAOle_C Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		public static bool ClassNameIs(TKAOle_C Self, [System.Runtime.InteropServices.In()] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[return: Borland.Delphi.System.TAliasType(typeof(TClass))]
		public static TClass ClassParent(TKAOle_C Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		public static System.Type ClassInfo(TKAOle_C Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		public static bool InheritsFrom(TKAOle_C Self, TClass AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		public static System.Reflection.MemberInfo MethodAddress(TKAOle_C Self, [System.Runtime.InteropServices.In()] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		public static string MethodName(TKAOle_C Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([System.Runtime.InteropServices.In()] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Class reference for TKAOle. It holds one shared Instance and the type handle of TKAOle,
		/// and Create works as a virtual constructor.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(false)]
		[System.CLSCompliantAttribute(false)]
		public class TKAOle_C
		: TClass
		{
			internal static TKAOle_C Instance;

			/// <summary>
			/// Creating Instance and running the static constructor of TKAOle here means that the
			/// first use of the class reference also initialises the Delphi runtime unit.
			/// </summary>
			static TKAOle_C()
			{
				TKAOle_C.Instance = new TKAOle_C();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TKAOle).TypeHandle);
			}

			public TKAOle_C()
			{
				this.FInstanceTypeHandle = typeof(TKAOle).TypeHandle;
			}

			/// <summary>
			/// Returns object, so callers cast the result to TKAOle. AOwner is passed on to the
			/// TKAOle constructor.
			/// </summary>
			public virtual object Create(TComponent AOwner)
			{
				return new TKAOle(AOwner);
			}

			/// <summary>
			/// Registration is delegated to TComponentHelper together with this class reference and
			/// the given ClassID and ProgID.
			/// </summary>
			protected internal virtual void UpdateRegistry(bool Register,
					[System.Runtime.InteropServices.In()] string ClassID,
					[System.Runtime.InteropServices.In()] string ProgID)
			{
				TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
			}
		}
	}
}
