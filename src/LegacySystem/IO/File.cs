/*
 * Declares an empty File class in the LegacySystem.IO namespace.
 */
using System.Security;
using System.IO;
using UnityEngine;

namespace LegacySystem.IO
{	
	public class File {
	}
}
