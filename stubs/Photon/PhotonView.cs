// Stand-in for PUN classic's view side: PhotonView, the Photon.MonoBehaviour base class, the [PunRPC]
// mark, PhotonTargets, PhotonMessageInfo, PhotonStream and PhotonRigidbodyView.
using System;
using System.Collections.Generic;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>(); }
		}
	}
}

// A view's id, and who owns it: the player whose Instantiate made it, or nobody for a scene object,
// which the master client controls.
public class PhotonView : Photon.MonoBehaviour
{
	public int viewID { get; set; }
	internal int ownerId;

	public bool isMine
	{
		get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, false, parameters);
	}
}

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, AllBuffered, OthersBuffered }

public struct PhotonMessageInfo
{
	internal readonly PhotonPlayer sender;
	internal readonly double timestamp;
	internal readonly PhotonView photonView;

	internal PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view)
	{
		this.sender = sender;
		this.timestamp = timestamp;
		this.photonView = view;
	}
}

// The values a view's owner writes for the others, in order; with one client a stream is only written.
public class PhotonStream
{
	readonly List<object> data = new List<object>();

	internal PhotonStream() { }

	public bool isWriting { get { return true; } }

	public void SendNext(object obj)
	{
		data.Add(obj);
	}

	public object[] ToArray()
	{
		return data.ToArray();
	}
}

// Only its presence matters (the podium removes it); nothing is synchronised.
public class PhotonRigidbodyView : UnityEngine.MonoBehaviour { }
