// Stand-in for Thunder and Lightning (DigitalRuby): no visuals; the bolt path script only holds its list of path objects.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    [Serializable]
    public class ReorderableList_GameObject
    {
        public List<GameObject> List = new List<GameObject>();
    }

    public class LightningBoltPathScript : MonoBehaviour
    {
        public ReorderableList_GameObject LightningPath = new ReorderableList_GameObject();
    }
}
