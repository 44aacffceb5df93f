// The host's part, which Unity does for a game: load the scene (one object with the game script) and run frames until the game quits.
using UnityEngine;

new GameObject("Game").AddComponent<Game>();
Host.Run();
