using System;
using UnityEngine;
using Xunit;

// The game server stand-in, started once for the whole test run (it listens on localhost:80, where AppWeb's
// LOCAL row points). A test class that talks to it joins the collection: [Collection("Game")], or calls
// ServerFixture.Start() itself. Server.Start is idempotent, so Host.Start.Boot shares the same instance.
public sealed class ServerFixture
{
	static readonly Lazy<GameServer.Server> s_Server = new Lazy<GameServer.Server>(() => GameServer.Server.Start());

	public ServerFixture() { Start(); }

	public static GameServer.Server Start() { return s_Server.Value; }

	/// <summary>A fresh engine with the global objects the first scene holds, as the start builds them.</summary>
	public static GameGlobalObj NewGlobals() { return Host.Start.Boot(null); }
}

[CollectionDefinition("Game")]
public sealed class GameCollection : ICollectionFixture<ServerFixture> { }
