// Stand-in for Unity 4's UnityEngine: SerializeField, marking a private field that Instantiate copies.
using System;

namespace UnityEngine {
	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}
}
