/*
 * Lists character identifiers; Default is value zero, so unset fields hold it.
 */
using UnityEngine;
public enum Characters {
	Default,
	Edu,
	Luigi,
	Luisa,
	luigi_fase12,
};
