/*
 * Preloads one instance of each prefab at the listed Resources paths, stopped and inactive under a
 * shared container, and exposes them through the static current reference. PlayAt looks an
 * instance up by prefab name, moves it and replays it, so each effect has a single instance that
 * restarts rather than stacking.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;
using MarsExtraction;
using MarsExtraction.Storage;
using UnityToolbox.Utils;
using Zennetix.Toolbox.UI;
using Zennetix.Toolbox.Utils;

public sealed class ParticleManager : MonoBehaviour
{
	private Dictionary<string, ParticleSystem> pSystems;
	private GameObject _container;
	
	public string[] paths = new string[] 
	{
		"FX/Explosions/Explosion04c",
		"FX/Explosions/Flash01"
	};
	
	public static ParticleManager current = null;
	
	void Awake()
	{
		current = this;
		_container = new GameObject("Particles");
		_container.isStatic = true;
		
		GameObject prefab = null;
		GameObject go = null;
		ParticleSystem p = null;
		
		pSystems = new Dictionary<string, ParticleSystem>(paths.Length);
		
		for (var i = 0; i < paths.Length; i++)
		{
			prefab = Resources.Load<GameObject>(paths[i]);
			go = GameObject.Instantiate(prefab) as GameObject;
			go.transform.SetParent(_container.transform);
			p = go.GetComponent(typeof(ParticleSystem)) as ParticleSystem;
			p.Stop(true);
			go.SetActive(false);
			// Keyed by prefab name, not path; e.g. "FX/Explosions/Flash01" is played as "Flash01".
			// Duplicate names throw here.
			pSystems.Add(prefab.name, p);
		}
	}
	
	void OnDestroy()
	{
		if (pSystems != null)
		{
			pSystems.Clear();
		}
	}
	
	public void PlayAt(string particleName, Vector3 position)
	{	
		if (particleName != string.Empty && pSystems.ContainsKey(particleName))
		{		
			pSystems[particleName].transform.position = position;
			pSystems[particleName].gameObject.SetActive(true);
			pSystems[particleName].Play(true);
		}
	}
}
