// Stand-in for the tk2d sprite kit: a sprite is its sprite id and a text mesh its text; no art.
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
	public int spriteId;
}

public class tk2dTextMesh : MonoBehaviour {
	public string text;
}
