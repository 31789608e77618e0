/*
 * Scene singleton that owns the platform backend and the web API session. Awake initializes the
 * backend and builds an APIState for Root, and Update ticks the backend every frame. While
 * enabled, it turns gameplay flags into achievement requests through AchievmentFlagMap. The API
 * property hands out the state and authenticates first when no user is signed in.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Vectronom.API.Schema;
using System.Net.NetworkInformation;

namespace Vectronom.API {
	public class APIManager : Singleton<APIManager> {
		[NonSerialized, ShowInInspector] private APIState m_API;

		/// <summary>
		/// While unauthenticated, each read starts a new Authenticate call and yields the state
		/// once it completes. Authenticate logs failures instead of throwing, so the returned state
		/// can still be unauthenticated.
		/// </summary>
		public Task<APIState> API {
			get {
				return IsAuthenticated 
					? Task.FromResult(this.m_API)
					: m_API.Authenticate(this.Backend).Then(auth => m_API);
			}
		}

		[ShowInInspector] public bool IsAuthenticated => this.m_API?.IsAuthenticated ?? false;
		public string Root = "https://api.service.example/";

		[Serializable]
		public struct AchievmentFlagMapEntry
		{
			[FlagDropdown]
			public string flag;
			public string achievmentId;
		}

		public List<AchievmentFlagMapEntry> AchievmentFlagMap;
		public IPlatformBackend Backend;

		private void GamePlayFlag_OnSet(string flag)
		{
			// Only the first entry matching the flag is used; later entries with the same flag are
			// ignored.
			foreach (var entry in AchievmentFlagMap)
			{
				if (flag == entry.flag)
				{
					Backend?.GetAchievement(entry.achievmentId);
					return;
				}
			}
		}

		private void Awake()
		{
			// Without a backend, m_API stays null and IsAuthenticated reports false.
			if (Backend == null)
			{
				Debug.Log("No Platform Backend available");
				return;
			}

			Backend.Initialize();

			m_API = new APIState(Root);
		}

		// Use this for initialization
		void Start() { }

		void OnEnable()
		{
			// Retries setup on each enable while no API state exists, for example after a backend
			// is set at runtime.
			if (m_API == null)
				Awake();
			// Remove-then-add prevents double subscription across repeated enables.
			GameplayFlag.OnSet -= GamePlayFlag_OnSet;
			GameplayFlag.OnSet += GamePlayFlag_OnSet;
		}

		void OnDisable()
		{
			GameplayFlag.OnSet -= GamePlayFlag_OnSet;
		}

		// Update is called once per frame
		void Update()
		{
			Backend?.Update();
		}
	}
}
