namespace WeltaVan
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// The object is the base class for all Runtime objects.
	/// </summary>
	public class VelrotoObject
	{
		/// <summary>
		/// With wrapper true the game object is only referenced: it is not renamed, no updater is
		/// attached, and it is not reparented.
		/// </summary>
		protected VelrotoObject( GameObject gameObject, bool wrapper = false )
		{
			this.gameObject = gameObject;

			if ( wrapper )
				return;

			gameObject.name = GetType().ToString();
			var comp = gameObject.Component<VelrotoObjectUpdater>();
			// Links the updater component back to this object.
			comp.obj = this;

			// A destroyed RuntimeParent compares equal to null in Unity, so it gets recreated
			// after a scene load removes it.
			if ( RuntimeParent == null )
			{
				RuntimeParent = new GameObject( "RuntimeObjects" );
			}

			Parent( RuntimeParent );
		}

		public VelrotoObject() : this( new GameObject() ) { }


		/// <summary>
		/// Gets the game object that the object is processing with
		/// </summary>
		public GameObject gameObject { get; protected set; }

		public System.Action PreDestroy = () => { };

		public virtual void Update()
		{

		}





		/// <summary>
		/// Runs once before first use. Objects parented under PersistantParent survive level loads
		/// together with it.
		/// </summary>
		static VelrotoObject()
		{
			loggerInitialized = Log.Initialize();

			PersistantParent = new GameObject( "PersistantRuntimeObjects" );
			GameObject.DontDestroyOnLoad( PersistantParent );

			MainThread.CreateInstance();
		}

		public static void Delayed( float seconds, System.Action what )
		{
			// Runs on the persistent object, so the delayed action is not lost when the level
			// changes.
			PersistantParent.Delayed( what, seconds );
		}

		public Coroutine StartCoroutine( IEnumerator routine )
		{
			return gameObject.StartCoroutine( routine );
		}

		public void Destroy( bool immediate = false )
		{
			gameObject.Destroy( immediate );
		}

		public static void DontDestroyOnLoad( GameObject what )
		{
			// Reparenting under the persistent root is enough to keep the object across loads.
			what.transform.parent = PersistantParent.transform;
		}

		public void DontDestroyOnLoad()
		{
			Parent( PersistantParent );
		}

		/// <summary>
		/// Unity's parent setter keeps world position. Passing move true keeps the local position
		/// instead, so the object moves with its new parent.
		/// </summary>
		public void Parent( GameObject parent, bool move = false )
		{
			Vector3 wasPos = new Vector3();
			if ( move )
				wasPos = gameObject.transform.localPosition;
			gameObject.transform.parent = parent.transform;
			if ( move )
			{
				gameObject.transform.localPosition = wasPos;
			}
		}

		public void Parent( VelrotoObject parent, bool move = false )
		{
			Parent( parent.gameObject, move );
		}

		public virtual void OnDestroy()
		{
			PreDestroy();
		}

		/// <summary>
		/// Wrap an already created gameobject in a VelrotoObject
		/// </summary>
		/// <param name="gameObject"></param>
		/// <returns></returns>
		public static VelrotoObject Wrap( GameObject gameObject )
		{
			// Use this for objects created elsewhere. The result gets no updater and is never
			// reparented.
			return new VelrotoObject( gameObject, true );
		}

		private static bool loggerInitialized;

		/// <summary>
		/// Parent of all runtime objects
		/// </summary>
		private static GameObject RuntimeParent;

		///////////////////////////////////////////////////////////
		/// Static stuff
		///////////////////////////////////////////////////////////

		/// <summary>
		/// Game object representing everything that should be surviving through the whole run of the program
		/// </summary>
		private static GameObject PersistantParent;
	}
}
