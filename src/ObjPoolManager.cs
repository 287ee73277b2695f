/*
 * Keeps pools of inactive GameObject copies for pollution liquid, missiles and explosions on a
 * lazily created singleton. Every pool is built from a count plus a factory that instantiates a
 * source object and deactivates the copy before handing it over. Missile and explosion pools are
 * keyed by a resource name and are created with a count of 1 the first time Pop asks for an
 * unknown key. Push hands an object back only when a pool exists for its key. The two UnLoad
 * methods dispose and forget the keyed pools, and UnLoadObj also disposes the pollution pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//캐릭터 리소스 Pool 매니저
public class ObjPoolManager
{
    public ObjPool m_pPollutionLiquidPool = new ObjPool();
    public Dictionary<string, ObjPool> dic_missilePool = new Dictionary<string, ObjPool>();
    public Dictionary<string, ObjPool> dic_explosionPool = new Dictionary<string, ObjPool>();

    static ObjPoolManager m_pInst = null;
    public ObjPoolManager() { }
    public static ObjPoolManager GetInst()
    {
        if (m_pInst == null)
        {
            m_pInst = new ObjPoolManager();
        }
        return m_pInst;
    }
    //ALL DESTROY
    public void Destroy()
    {
        m_pInst = null;
    }

    /// <summary>
    /// The new pool is assigned to the caller's variable.
    /// </summary>
    public void LoadPool(ref ObjPool pool, int count, UnityEngine.Object obj)
    {
        pool = new ObjPool(count, () =>
        {
            GameObject prefab = UnityEngine.Object.Instantiate(obj) as GameObject;
            // New copies are deactivated so they stay hidden until a caller pops them and turns
            // them on.
            prefab.SetActive(false);
            return prefab;
        });
    }

    public void LoadPollutionLiquidPool(int count)
    {
        m_pPollutionLiquidPool = new ObjPool(count, () =>
        {
            // The etc resource is looked up each time the factory creates a copy, not once when
            // the pool is built.
            GameObject prefab = UnityEngine.Object.Instantiate(ResourcesManager.GetInst().GetEtcResources("Pollution_liquid")) as GameObject;
            prefab.SetActive(false);
            return prefab;
        });
    }

    /// <summary>
    /// The early return keeps an existing pool from being replaced, and it also prevents
    /// Dictionary.Add from throwing on a duplicate key.
    /// </summary>
    void LoadMissilePool(string key, int count)
    {
        if (dic_missilePool.ContainsKey(key))
            return;

        ObjPool pool = new ObjPool(count, () =>
        {
            // The key doubles as the resource path tail: key "A" loads "Obj/Missile/A".
            GameObject prefab = UnityEngine.Object.Instantiate(Resources.Load("Obj/Missile/" + key)) as GameObject;
            prefab.SetActive(false);
            return prefab;
        });

        dic_missilePool.Add(key, pool);
    }

    //미사일 객체 꺼내오기
    public MissileObj PopMissile(string key)
    {
        // An unknown key gets a new pool with a count of 1, so the first pop of any missile type
        // builds its pool on demand.
        if (!dic_missilePool.ContainsKey(key))
        {
            LoadMissilePool(key, 1);
        }

        // The object is found by its MissileObj component; a prefab without that component yields
        // null here.
        return dic_missilePool[key].PopObject().GetComponent<MissileObj>();
    }

    //미사일 객체 다시 넣기
    public void PushMissile(string key, GameObject obj)
    {
        // An object whose key has no pool is ignored and stays as it is.
        if (dic_missilePool.ContainsKey(key))
            dic_missilePool[key].PushObject(obj);
    }

    void LoadExplosionPool(string key, int count)
    {
        if (dic_explosionPool.ContainsKey(key))
            return;

        ObjPool pool = new ObjPool(count, () =>
        {
            GameObject prefab = UnityEngine.Object.Instantiate(Resources.Load("Obj/Explosion/" + key)) as GameObject;
            prefab.SetActive(false);
            return prefab;
        });

        dic_explosionPool.Add(key, pool);
    }

    //폭발 객체 꺼내오기
    public ExplosionObj PopExplosion(string key)
    {
        if (!dic_explosionPool.ContainsKey(key))
        {
            LoadExplosionPool(key, 1);
        }

        return dic_explosionPool[key].PopObject().GetComponent<ExplosionObj>();
    }
   
    //폭발 객체 다시 넣기
    public void PushExplosion(GameObject obj)
    {
        // Unity names an instantiated copy with the prefab name followed by "(Clone)", so
        // stripping that suffix recovers the key LoadExplosionPool used; a renamed object will not
        // match and is ignored.
        string key = obj.name.Replace("(Clone)", string.Empty);
        if (dic_explosionPool.ContainsKey(key))
            dic_explosionPool[key].PushObject(obj);
    }


    //맵 이동시
    public void UnLoadObj_WithOutPollution()
    {
        // Disposing every pool and then clearing both dictionaries means the next PopMissile or
        // PopExplosion rebuilds its pool from Resources; the pollution pool is left untouched.
        foreach (KeyValuePair<string, ObjPool> val in dic_missilePool)
        {
            val.Value.Dispose();
        }
        foreach (KeyValuePair<string, ObjPool> val in dic_explosionPool)
        {
            val.Value.Dispose();
        }
        dic_missilePool.Clear();
        dic_explosionPool.Clear();
    }



    //플레이어 죽을 시
    public void UnLoadObj()
    {
        // The pollution pool is disposed but the field still refers to it until
        // LoadPollutionLiquidPool assigns a new one.
        m_pPollutionLiquidPool.Dispose();
        foreach (KeyValuePair<string, ObjPool> val in dic_missilePool)
        {
            val.Value.Dispose();
        }
        foreach (KeyValuePair<string, ObjPool> val in dic_explosionPool)
        {
            val.Value.Dispose();
        }
        dic_missilePool.Clear();
        dic_explosionPool.Clear();
    }

}
