using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The main part of Avatar: an officer, crew member, VIP or alien on the ship. Not a component: each Avatar owns its
// GameObject (m_ptrGameObject) and the PathFinder on it, and listens to the game's events (IEventListener);
// its fields, constructors, walk, states and event answers are in its other seven parts.
public partial class Avatar : IEventListener
{
}
