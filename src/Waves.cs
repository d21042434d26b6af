/*
 * Animates a mesh as a moving wave surface. Start groups vertices that share a position, so split
 * faces move together, sorts the groups by x ascending and then z descending, shifts each group by
 * a random x/z offset and builds per-group wave and noise maps. Each frame Update steps the map
 * offsets modulo 17 and gives every vertex of a group the same height. It then writes the array
 * back to the mesh and recomputes normals.
 */
using UnityEngine;
using System.Collections.Generic;

public class Waves : MonoBehaviour {

	[SerializeField] private float vertexPostitionRandomization;
	[SerializeField] private float noiseSpeed;
	[SerializeField] private float noiseMapStrenght;
	[SerializeField] private float noiseMapScale;
	[SerializeField] private float waveSpeed;
	[SerializeField] private float waveFrequency;
	[SerializeField] private float waveAmplitude;

	private Mesh mesh;
	/// <summary>
	/// Each inner list holds the indices of vertices at one position; index 0 stands for the group.
	/// </summary>
	private List<List<int>> flatVertices;
	private Vector3[] vertices;

	private float[] waveMap;
	private float[] noiseMap;
	private int size;
	private int waveOffset;
	private int noiseOffset;
	private float wavePercent;
	private float noisePercent;

	// Use this for initialization
	void Start () {
		flatVertices = new List<List<int>> ();
		mesh = GetComponent<MeshFilter> ().mesh;
		vertices = mesh.vertices;
		List<int> l = new List<int> ();
		for (int i = 0; i < vertices.Length; i++) {
			// Skips indices already grouped; matches use Vector3 ==, which Unity compares within a
			// small tolerance.
			if (IndexUnused (i)) {
				var list = new List<int> ();
				flatVertices.Add (list);
				list.Add (i);
				for (int g = i + 1; g < vertices.Length; g++) {
					if (vertices [i] == vertices [g]) {
						list.Add (g);
					}
				}
			}
		}
		int h = 0;
		for (int j = 0; j < flatVertices.Count; j++) {
			if (Mathf.Approximately (vertices [flatVertices [j] [0]].z, vertices [flatVertices [0] [0]].z))
				h++;
		}
		// Selection sort: each pass picks the remaining group with the smallest x, breaking ties
		// by larger z, and swaps it into place i.
		for (int i = 0; i < flatVertices.Count; i++) {
			int closer = -1;
			float maxZPos = float.MinValue;
			float minXPos = float.MaxValue;
			for (int j = i; j < flatVertices.Count; j++) {
				var xPos = vertices [flatVertices [j] [0]].x;
				var zPos = vertices [flatVertices [j] [0]].z;
				if ((xPos < minXPos) || (Mathf.Approximately (xPos, minXPos) && zPos > maxZPos)) {
					closer = j;
					minXPos = xPos;
					maxZPos = zPos;
				}
			}
			if (closer != -1) {
				var b = flatVertices [closer];
				flatVertices [closer] = flatVertices [i];
				flatVertices [i] = b;
			}
			// One offset per group, so shared vertices stay together after the shift.
			var noise = new Vector3 (Random.Range (-vertexPostitionRandomization, vertexPostitionRandomization), 0, Random.Range (-vertexPostitionRandomization, vertexPostitionRandomization));
			for (int j = 0; j < flatVertices [i].Count; j++) {
				vertices [flatVertices [i] [j]] += noise;
			}
		}
		GenerateWaves ();
	}

	private void GenerateWaves(){
		waveMap = new float[flatVertices.Count];
		noiseMap = new float[flatVertices.Count];
		for (int i = 0; i < flatVertices.Count; i++) {
			Vector3 v = vertices [flatVertices [i][0]];
			waveMap [i] = Mathf.Sin ((v.x + v.z) * waveFrequency);
			// Perlin output in 0 to 1 is mapped to -1 to 1, e.g. 0.75 gives 0.5.
			noiseMap [i] = (Mathf.PerlinNoise (v.x*noiseMapScale, v.z*noiseMapScale) - 0.5f) * 2;
		}
	}

	private bool IndexUnused(int index){
		for (int i = 0; i < flatVertices.Count; i++) {
			for (int j = 0; j < flatVertices[i].Count; j++) {
				if (flatVertices [i] [j] == index)
					return false;
			}
		}
		return true;
	}

	// Update is called once per frame
	void Update () {
		// Progress runs from 0 to 1; each time it reaches 1 the offset steps once, wrapping at 17,
		// and any excess is dropped.
		wavePercent += waveSpeed * Time.deltaTime;
		if (wavePercent >= 1) {
			waveOffset = (waveOffset + 1) % 17;
			wavePercent = 0;
		}
		noisePercent += noiseSpeed * Time.deltaTime;
		if (noisePercent >= 1) {
			noiseOffset = (noiseOffset + 1) % 17;
			noisePercent = 0;
		}
		for (int i = 0; i < flatVertices.Count; i++) {
			var wave = waveMap [(i + 17*waveOffset) % waveMap.Length];
			var waveLast = waveMap [(i + 17*(waveOffset + 1)) % waveMap.Length];
			// Map reads shift by 17 per offset and wrap at the map length; with 100 groups, offset
			// 3 and i 5, the index is 56.
			var noise = noiseMap [(i + 17*noiseOffset) % noiseMap.Length];
			var noiseLast = noiseMap [(i + 17*(noiseOffset + 1)) % noiseMap.Length];
			// Noise blends between two offsets by noisePercent; the PingPong term spans 0 to
			// waveFrequency, centered and scaled to ±waveFrequency*waveAmplitude, e.g. frequency 2
			// and amplitude 0.5 give -1 to 1.
			float y = Mathf.Lerp(noise, noiseLast, noisePercent) * noiseMapStrenght + (Mathf.PingPong (vertices [flatVertices [i] [0]].x + vertices [flatVertices [i] [0]].z + Time.time * waveSpeed, waveFrequency) - waveFrequency/2f)*2*waveAmplitude;
			for (int j = 0; j < flatVertices[i].Count; j++) {
				vertices [flatVertices [i] [j]].y = y;
			}
		}
		// mesh.vertices hands out a copy, so the edited array has to be assigned back.
		mesh.vertices = vertices;
		mesh.RecalculateNormals ();
	}
}

/// <summary>
/// Pairs a wave height with a noise value.
/// </summary>
public struct Wave{
	public float waveHeight;
	public float noise;
	public Wave(float wave, float n){
		waveHeight = wave;
		noise = n;
	}
}
