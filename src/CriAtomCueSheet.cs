using UnityEngine;
using System;

/***********************************************************************
 * Declaration part
 ***********************************************************************
 * Declare classes related to ACB and AWB files. */
[Serializable]
public class CriAtomCueSheet {
	public string		name = string.Empty;
	public string		acbFile = string.Empty;
	public string		awbFile = string.Empty;
	/// <summary>
	/// IsLoading stays true while this is null and turns false only once an ACB object is assigned.
	/// </summary>
	public CriAtomExAcb	acb = null;
	internal byte[]		acbData = null;
	internal byte[]		awbData = null;

	/* Check the data loading status. */
	public bool IsLoading { get { return (acb == null); } }
}
