// Stand-in for Unity 4's UnityEngine: Social.localUser, which signs in as the user UNITY_SOCIAL_USER names, answering a frame later.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		void Authenticate (Action<bool> callback);
		bool authenticated { get; }
		string userName { get; }
	}
}

namespace UnityEngine {
	public static class Social {
		static readonly LocalUser user = new LocalUser ();

		public static ILocalUser localUser { get { return user; } }

		internal static void Answer ()
		{
			user.Answer ();
		}

		internal static void Reset ()
		{
			user.Reset ();
		}

		sealed class LocalUser : ILocalUser {
			readonly List<KeyValuePair<int, Action<bool>>> pending = new List<KeyValuePair<int, Action<bool>>> ();

			public bool authenticated { get; private set; }
			public string userName { get; private set; } = "";

			public void Authenticate (Action<bool> callback)
			{
				pending.Add (new KeyValuePair<int, Action<bool>> (Engine.frameCount, callback));
			}

			internal void Answer ()
			{
				foreach (var request in pending.ToArray ()) {
					if (request.Key >= Engine.frameCount)
						continue;
					pending.Remove (request);
					string name = Environment.GetEnvironmentVariable ("UNITY_SOCIAL_USER");
					authenticated = !string.IsNullOrEmpty (name);
					userName = authenticated ? name : "";
					if (request.Value == null)
						continue;
					try {
						request.Value (authenticated);
					} catch (Exception e) {
						Console.Error.WriteLine (e);
					}
				}
			}

			internal void Reset ()
			{
				pending.Clear ();
				authenticated = false;
				userName = "";
			}
		}
	}
}
