/*
 * Static helpers for a Unity game built on NGUI and Spine: text clamping and byte-length trimming,
 * camera scissor projection, request dictionaries, Base64 and a key-based XOR string codec, MD5
 * hashing, array and random utilities, angle math, collider and child setup, render depth, and
 * texture loading. Rand, Shuffle and MakeDummy draw their numbers from the Well512 class at the
 * bottom, whose state is static and shared by every caller. The XOR codec is built on Base64Encode
 * and Base64Decode, and Base64Decode checks its input with IsValidBase64String before converting.
 * ParseData fills a static dictionary that GetParseData reads until the next ParseData or
 * ResetParseData call.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using UnityEngine;
using System.Collections.Generic;
using System.Linq; 
using System.Reflection;
using Spine.Unity;

public class Util
{
	/// <summary>
	/// Sentinel for "not given": CreateEntityReq omits the id entry and getRandString treats max as
	/// unset when a value equals this.
	/// </summary>
	public const int INVALID_INT = -1;
	private static System.Random m_rand;
	/// <summary>
	/// XOR key used by GetPlainToEnc64 and GetEnc64ToPlain; both must use the same key for a round
	/// trip to restore the input.
	/// </summary>
	public static readonly string userNameKey = "YOUR_USERNAME_KEY";
	//////////////////////////////////////////////////////////////////////////
	/// Text
	//////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Clamp text to NGUILabel
	/// </summary>
	/// <param name="label">target UILabel</param>
	/// <param name="text"></param>
	/// <param name="clampText">default: ...</param>
	public static void ClampContentForNGUILabel(UILabel label, string text, string clampText = "...")
	{
		// Stays zero when clampText is empty, so the second wrap then uses the full label width.
		Vector2 clampTextSize = Vector2.zero;

		string wrappedText = string.Empty;

		if (clampText != string.Empty)
		{
			clampTextSize = NGUIText.CalculatePrintedSize(clampText);
		}

		// NGUIText keeps these as shared static settings, so the label's size must be set before
		// WrapText measures against it.
		NGUIText.rectWidth = label.width;
		NGUIText.rectHeight = label.height;

		// WrapText returns false when the text doesn't fit the rect; the text is then wrapped
		// again into a width narrowed by the clamp text's printed width, so the appended clamp
		// text still fits.
		if (!NGUIText.WrapText(text, out wrappedText, true))
		{
			NGUIText.rectWidth = label.width - (int) clampTextSize.x;

			NGUIText.WrapText(text, out wrappedText, true);

			label.text = wrappedText + clampText;
		}
		else
		{
			label.text = text;
		}
	}

	////////////////////////////////////////////////////////////////
	/// SetScissorRect
	////////////////////////////////////////////////////////////////
	public static void SetScissorRect(Camera cam, Rect r)
	{
		// Clamp the rect to the 0..1 viewport: a negative x shrinks the width by the amount it
		// sticks out, and the width is then limited so x + width never passes 1.
		if (r.x < 0)
		{
			r.width += r.x;
			r.x = 0;
		}
		
		if (r.y < 0)
		{
			r.height += r.y;
			r.y = 0;
		}
		
		r.width = Mathf.Min(1 - r.x, r.width);
		r.height = Mathf.Min(1 - r.y, r.height);
		
		// The full-viewport projection is captured first, so the cropped rect shows its part of
		// the full-screen image instead of squeezing the whole view into it.
		cam.rect = new Rect(0, 0, 1, 1);
		cam.ResetProjectionMatrix();
		
		var p = cam.projectionMatrix;            
		cam.rect = r;
		
		var s = Matrix4x4.TRS(new Vector3(r.x, r.y, 0), Quaternion.identity, new Vector3(r.width, r.height, 1));
		var bias = Matrix4x4.TRS(new Vector3(1.0f/r.width - 1, 1.0f/r.height - 1, 0), Quaternion.identity, new Vector3(1.0f/r.width, 1.0f/r.height, 1));
		// bias scales clip space by 1/width and 1/height and t shifts it back; for r.x = 0.25,
		// r.width = 0.5 the x mapping becomes 2x + 1 - 1 = 2x, so clip x from -0.5 to 0.5 fills
		// the rect, which is the middle half of the screen.
		var t = Matrix4x4.TRS(new Vector3(-r.x * 2.0f/r.width, -r.y * 2.0f/r.height, 0), Quaternion.identity, Vector3.one);
		
		cam.projectionMatrix = t * bias * p;
	}

	//////////////////////////////////////////////////////////////////////////
	/// Request
	//////////////////////////////////////////////////////////////////////////
	public static Dictionary<string,object> CreateEntityReq(string name, int id = INVALID_INT, object[] fieldNames = null, Dictionary<string,object> query = null)
	{
		// Only "name" is always present; id, query and fields are added only when they differ from
		// their defaults.
		Dictionary<string,object> data = new Dictionary<string,object>();
		
		data.Add( "name", name);

		if (id != INVALID_INT)
		{
			data.Add("id", id);
		}
		
		if (query != null)
		{
			data.Add("query", query);
		}

		if (fieldNames != null)
		{
			data.Add("fields", fieldNames);
		}

		return data;
	}

	//////////////////////////////////////////////////////////////////////////
	/// BASE64
	//////////////////////////////////////////////////////////////////////////
	public static string Base64Encode(string src, Encoding enc)
	{
		byte[] toEncodeAsBytes = enc.GetBytes(src);
		return Convert.ToBase64String(toEncodeAsBytes);
	}
	
	public static string Base64Decode(string src, Encoding enc)
	{
		byte[] decodedBytes = null;

		// Input that fails the check throws a plain Exception rather than reaching
		// Convert.FromBase64String.
		if (IsValidBase64String(src))
		{
			decodedBytes = Convert.FromBase64String(src);
		}
		else
		{
			throw new Exception("Not valid base64 string");
		}

		return enc.GetString(decodedBytes);
	}

	//////////////////////////////////////////////////////////////////////////
	/// Array
	//////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Slice array from <source>
	/// </summary>
	/// <param name="array">source</param>
	/// <param name="start">startIndex default 0</param>
	/// <param name="length">length</param>
	public static byte[] ArraySlice(byte[] source, int length, int start = 0)
	{
		byte[] result = new byte[length];
		
		Array.Copy(source, start, result, 0, length);
		
		return result;
	}

	public static int[] ArraySlice(int[] source, int length, int start = 0)
	{
		int[] result = new int[length];
		
		Array.Copy(source, start, result, 0, length);
		
		return result;
	}

	/// http://stackoverflow.com/questions/415291/best-way-to-combine-two-or-more-byte-arrays-in-c-sharp
	public static int[] ArrayConcat(int[] source1, int[] source2)
	{
		// Returns a new array with source1 first; neither input is changed, and a null input
		// throws.
		int[] buffer = new int[source1.Length + source2.Length];
		source1.CopyTo(buffer, 0);
		source2.CopyTo(buffer, source1.Length);

		return buffer;
	}

	public static T[] ArrayConcat<T>(T[] source1, T[] source2)
	{
		T[] buffer = new T[source1.Length + source2.Length];
		source1.CopyTo(buffer, 0);
		source2.CopyTo(buffer, source1.Length);
		
		return buffer;
	}

	/// <summary>
	/// A count of zero yields an empty array.
	/// </summary>
	public static int[] ArrayCreate(int count, int fill = 0)
	{
		int[] buffer = new int[count];
		
		for ( int i = 0; i < buffer.Length; i++ )
		{
			buffer[i] = fill;
		}
		
		return buffer;
	}

	//////////////////////////////////////////////////////////////////////////
	/// Find Sub GameObject
	//////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Finds the child.
	/// 	For GameObject
	/// </summary>
	/// <returns>The child.</returns>
	/// <param name="parentTransform">Parent transform.</param>
	/// <param name="childName">Child name.</param>
	public static Transform FindChild(Transform parentTransform, string childName)
	{
		Transform childTransform = null;
		// Searches direct children only, not deeper descendants, and returns the first match or
		// null.
		foreach (Transform tr in parentTransform)
		{
			if (tr.name == childName)
			{
				childTransform = tr;
				break;
			}
		}
		return childTransform;
	}

	//////////////////////////////////////////////////////////////////////////
	/// Random
	//////////////////////////////////////////////////////////////////////////
	
	public static string getRandString(int min, int max = INVALID_INT)
	{
		// Rand() lies strictly between 0 and 1, so the integer part of Rand() * 99999 is between 0
		// and 99998.
		return string.Format("{0}", (int)(Rand() * 99999));
	}
	
	public static string getRandString(string[] source, int min, int max = INVALID_INT)
	{
		if (source == null)
		{
			source = new string[]{"a","b","c","d","e","f" ,"g","h" ,"i","j" ,"k" ,"l" ,"m" ,"n" ,"o" ,"p" ,"q" ,"r" ,"s" ,"t" ,"u" , "v","w" ,"x" , "y" ,"z"};
		}
		
		string str1 = string.Empty;
		// When max is unset or below min it becomes min, so the loop runs zero times and the
		// result is empty.
		max = (max == INVALID_INT || min > max) ? min : max;
		
		System.Random r = new System.Random();
		for (int i=min; i<max; i++)
		{
			// Builds max - min characters, each taken from source[min] to source[max - 1]; for min
			// 0, max 3 and the default letters, every character is one of a, b or c.
			int resultRange = r.Next(0, (max-min));
			str1 = str1+source[min+resultRange];
		}

		return str1;
	}

	//////////////////////////////////////////////////////////////////////////
	/// Angle
	//////////////////////////////////////////////////////////////////////////
	
	public static float CalcYZAngle(Vector3 vec1, Vector3 vec2)
	{
		// Unsigned angle from 0 to 180 degrees between the full vectors.
		return Vector3.Angle(vec1, vec2);
	}
	
	public static float CalcAngle(Vector3 vec1, Vector3 vec2, int nCalType)
	{
		// Zeroing one component projects both vectors onto a plane; any other nCalType leaves them
		// unchanged.
		switch(nCalType)
		{
		case 1:	vec1.y = 0;	vec2.y = 0;	break;//XZ평면(사이각)
		case 2:	vec1.x = 0;	vec2.x = 0;	break;//YZ평면(사이각)
		case 3:	vec1.z = 0;	vec2.z = 0;	break;//XY평면(사이각)
		}
		
		return ContAngle(vec1, vec2);
	}
	
	/// <summary>
	/// Turns the 0..180 angle into 0..360: when the target lies on the side where AngleDir returns
	/// -1, 90 becomes 270. For vectors with zero y, or zero z, the cross product has no y
	/// component, AngleDir returns 0 and the result stays within 0..180.
	/// </summary>
	public static float ContAngle(Vector3 fwd, Vector3 targetDir)
	{
		float angle = Vector3.Angle(fwd, targetDir);

		if (AngleDir(fwd, targetDir, Vector3.up) == -1)
		{
			angle = 360.0f - angle;
			if (angle >= 360.0f)
			{
				angle = 0.0f;
			}
			return angle;
		}
		
		return angle;
	}
	
	public static int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) 
	{
		// The cross product's component along up gives the sign: positive, negative or zero when
		// the vectors are parallel or the cross product is perpendicular to up.
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(perp, up);
		
		if (dir > 0.0) {
			return 1;
		} else if (dir < 0.0) {
			return -1;
		} else {
			return 0;
		}
	}
	
	//xy값은 기존을 유지하고 z가 새로운값으로 변함
	public static Vector3 GetVector3xy(Vector3 vec, float z = 0f)
	{
		vec.z = z;
		return vec;
	}
	
	//////////////////////////////////////////////////////////////////////////
	/// Math
	//////////////////////////////////////////////////////////////////////////
	
	public static float Rand()
	{
		// Well512.Next(1, 10000000) yields 1..9999999, so the result lies strictly between 0 and
		// 1.
		return (float)Well512.Next(1, 10000000) / 10000000;
	}
	
	public static int Rand(int a, int b)
	{
		// b + 1 makes the upper bound inclusive: Rand(0, 255) computes Next() % 256 and returns
		// 0..255.
		return (int)Well512.Next(a, b+1);
	}

	public static float RandFloat(float a, float b)
	{
		return a + (b-a) * Rand();
	}
	
	//////////////////////////////////////////////////////////////////////////
	/// Instantiate Prefab
	//////////////////////////////////////////////////////////////////////////
	public static Transform InstantiateInParent(Transform parent, GameObject prefab)
	{
		// The child is created at the parent's world position and rotation before parenting, so it
		// ends up at local position zero.
		GameObject child = GameObject.Instantiate(prefab, parent.position, parent.rotation) as GameObject;
		child.transform.parent = parent;
		return child.transform;
	}

	public static Transform InstantiateWithMeshCollider(Transform parent, GameObject prefab, bool isTrigger, int layer, string tag = null)
	{
		return Util.SetMeshCollider(InstantiateInParent(parent, prefab), isTrigger, layer, tag);
	}
	
	public static Transform InstantiateWithBoxCollider(Transform parent, GameObject prefab, bool isTrigger, int layer, string tag = null)
	{
		return Util.SetBoxCollider(InstantiateInParent(parent, prefab), isTrigger, layer, tag);
	}
	
	public static Transform InstantiateWithSphereCollider(Transform parent, GameObject prefab, bool isTrigger, int layer, string tag = null)
	{
		return Util.SetSphereCollider(InstantiateInParent(parent, prefab), isTrigger, layer, tag);
	}
	
	public static Transform RemoveMesh(Transform transform)
	{
		return Util.RemoveMesh(transform.gameObject).transform;
	}
	
	/// <summary>
	/// Only the MeshRenderer is destroyed; the MeshFilter and any collider stay. Destroy takes
	/// effect at the end of the frame.
	/// </summary>
	public static GameObject RemoveMesh(GameObject gameObject)
	{
		MeshRenderer mesh = gameObject.GetComponent<MeshRenderer>();
		
		if (mesh != null)
		{
			GameObject.Destroy(mesh);
		}
		
		return gameObject;
	}
	
	public static Transform SetMeshCollider(Transform transform, bool isTrigger, int layer, string tag = null)
	{
		return Util.SetMeshCollider(transform.gameObject, isTrigger, layer, tag).transform;
	}
	
	/// <summary>
	/// Sets the layer and, when a tag is given, the tag, then reuses an existing MeshCollider or
	/// adds one; the object is returned so calls can be chained.
	/// </summary>
	public static GameObject SetMeshCollider(GameObject gameObject, bool isTrigger, int layer, string tag = null)
	{
		gameObject.layer = layer;
		
		if (tag != null)
		{
			gameObject.tag = tag;
		}
		
		MeshCollider collider = gameObject.GetComponent<MeshCollider>();
		
		if (collider == null)
		{
			collider = gameObject.AddComponent<MeshCollider>();
		}
		
		collider.isTrigger = isTrigger;
		
		return gameObject;
	}
	
	public static Transform SetBoxCollider(Transform transform, bool isTrigger, int layer, string tag = null)
	{
		return Util.SetBoxCollider(transform.gameObject, isTrigger, layer, tag).transform;
	}
	
	public static GameObject SetBoxCollider(GameObject gameObject, bool isTrigger, int layer, string tag = null)
	{
		gameObject.layer = layer;
		
		if (tag != null)
		{
			gameObject.tag = tag;
		}
		
		BoxCollider collider = gameObject.GetComponent<BoxCollider>();
		
		if (collider == null)
		{
			collider = gameObject.AddComponent<BoxCollider>();
		}
		
		collider.isTrigger = isTrigger;
		
		return gameObject;
	}
	
	public static Transform SetSphereCollider(Transform transform, bool isTrigger, int layer, string tag = null)
	{
		return Util.SetSphereCollider(transform.gameObject, isTrigger, layer, tag).transform;
	}
	
	public static GameObject SetSphereCollider(GameObject gameObject, bool isTrigger, int layer, string tag = null)
	{
		gameObject.layer = layer;
		
		if (tag != null)
		{
			gameObject.tag = tag;
		}
		
		SphereCollider collider = gameObject.GetComponent<SphereCollider>();
		
		if (collider == null)
		{
			collider = gameObject.AddComponent<SphereCollider>();
		}
		
		collider.isTrigger = isTrigger;
		
		return gameObject;
	}

	public static void DestroyAllChilds(GameObject gameObject)
	{
		DestroyAllChilds(gameObject.transform);
	}

	/// <summary>
	/// Unity defers Destroy to the end of the frame, so the children remain in the transform while
	/// the loop walks it.
	/// </summary>
	public static void DestroyAllChilds(Transform transform)
	{
		foreach (Transform child in transform)
		{
			GameObject.Destroy(child.gameObject);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	/// Device Key
	//////////////////////////////////////////////////////////////////////////
	public static string GetDeviceKey()
	{
		// Current local time in ticks, so each call returns a different value rather than one tied
		// to the device.
		return DateTime.Now.Ticks.ToString();
	}

	//////////////////////////////////////////////////////////////////////////
	/// GameObject
	//////////////////////////////////////////////////////////////////////////
	public static void Show(Transform t, bool isChilds = false)
	{
		// With isChilds set only direct children are reset, and the given transform itself is left
		// as it is.
		if (isChilds)
		{
			foreach (Transform child in t)
			{
				Show(child, false);
			}
		}
		else
		{
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// http://wiki.unity3d.com/index.php?title=PolyCounter
	/// </summary>
	/// <returns>The counter.</returns>
	/// <param name="obj">Object.</param>
	public static string PolyCounter (GameObject obj)
	{
		int tris = 0; 
		int verts = 0;
		MeshFilter mesh;

		// GetComponentsInChildren(Type) includes obj itself and skips inactive objects; the
		// triangle count is the index count divided by three.
		Component[] filters = obj.GetComponentsInChildren(typeof(MeshFilter));
		for( int i = 0; i < filters.Length; i++ )
		{
			mesh = (MeshFilter)filters[i];
			tris += mesh.sharedMesh.triangles.Length/3;
			verts += mesh.sharedMesh.vertexCount;
		}
		
		Component[] skinned = obj.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
		if (skinned != null)
		{
			SkinnedMeshRenderer renderer;
			foreach (var skin in skinned)
			{
				renderer = (SkinnedMeshRenderer)skin;
				tris += renderer.sharedMesh.triangles.Length/3;
				verts += renderer.sharedMesh.vertexCount;
			}
		}
		
		return obj.name+" triangles = "+tris.ToString()+", vertices = "+verts.ToString();
	}

	public static void Active(GameObject obj)
	{
		obj.SetActive(true);
	}
	
	public static void Deactive(GameObject obj)
	{
		obj.SetActive(false);
	}

	// 출처 : http://forum.unity3d.com/threads/simple-array-shuffle-method.133809/
	public static T[] Shuffle<T>(T[] array)
	{
		
		// Knuth shuffle algorithm
		for ( int t = array.Length; t > 1; t-- )
		{
			int r = Util.Rand( 0, t - 1 );
			T tmp = array[t-1];
			array[t-1] = array[r];
			array[r] = tmp;
		}
		
		// 추가 셔플링 (회전).
		for ( int x = 0; x < array.Length * 3; x++ )
		{
			int index1 = Util.Rand( 0, array.Length - 1 );
			int index2 = Util.Rand( 0, array.Length - 1 );
			T tmp = array[index1];
			array[index1] = array[index2];
			array[index2] = tmp;
		}
		
		return array;
	}

	public static void RefreshShader( GameObject go )
	{
		// Passing true includes renderers on inactive objects.
		Renderer[] tempRenders = go.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < tempRenders.Length; i++)
		{
			{
				Material[] materials = tempRenders[i].sharedMaterials;
				for (int x = 0; x < materials.Length; x++)
				{
					if (materials[x] != null && materials[x].shader != null)
					{
						string shaderName = materials[x].shader.name;
						// Looks the shader up again by name and assigns it to the shared material,
						// which changes every renderer using that material.
						Shader newShader = Shader.Find(shaderName);
						if (newShader != null)
						{
							tempRenders[i].sharedMaterials[x].shader = newShader;
						}
						else
						{
							Debug.Log("shader not found!!! - " + shaderName);
						}
					}					
				}
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////
	/// MAIL SENDER
	//////////////////////////////////////////////////////////////////////////
	public static void SendMail(string address, string subject, string body)
	{
		// Subject and body are percent-escaped; the address is inserted as given.
		Application.OpenURL("mailto:"+address+"?subject="+Uri.EscapeDataString(subject)+"&body="+Uri.EscapeDataString(body));
	}

	//////////////////////////////////////////////////////////////////////////
	/// Text
	//////////////////////////////////////////////////////////////////////////
	public static string CutLongText(string longText, int byteLength = 10)
	{
		string text = string.Empty;
		string result = string.Empty;
		int count = 0;

		// Each UTF-16 unit counts as its UTF-8 size capped at 2, so ASCII counts 1 and Hangul
		// counts 2. For "abc가나" with byteLength 5 the running counts are 1, 2, 3, 5, 7; the 7
		// exceeds the limit, so "abc가..." is returned. Text within the limit is returned whole
		// without "...", and empty input returns an empty string.
		for (int i = 0; i < longText.Length; i++)
		{
			string s = longText.Substring(i, 1);
			text += s;
			count += Mathf.Min(Encoding.UTF8.GetByteCount(s), 2);

			if (count > byteLength)
			{
				result = text.Substring(0, text.Length - 1);

				result = string.Format("{0}{1}", result, "...");
				break;
			}
			else
			{
				result = text;
			}
		}

		return result;
	}

	public static int TextByteLength(string text)
	{
		return Encoding.UTF8.GetByteCount(text);
	}

	///////////////////////////ENCORD///////////////////////////////////////
	public static string GetEnc64ToPlain(string a)
	{
		string key = userNameKey;
		a = Base64Decode(a, Encoding.UTF8);
		
		// Each UTF-16 char is XORed with the key char at the same position modulo the key length;
		// XOR undoes itself, so this reverses GetPlainToEnc64.
		char[] b = a.ToCharArray();
		char[] ck = key.ToCharArray();
		int len = b.Length;
		int keylen = ck.Length;
		char[] c = new char[len];
		
		for (int i = 0; i < len; i++)
		{
			c[i] = (char)(b[i] ^ ck[i % keylen]);
		}
		return new string(c);
	}
	
	public static string GetPlainToEnc64(string a)
	{
		// Null gives an empty string; the XORed chars are then stored as UTF-8 bytes in Base64.
		if (a == null)
		{
			return string.Empty;
		}
		
		string key = userNameKey;
		
		char[] b = a.ToCharArray();
		char[] ck = key.ToCharArray();
		int len = b.Length;
		int keylen = ck.Length;
		char[] c = new char[len];
		
		for (int i = 0; i < len; i++)
		{
			c[i] = (char)(b[i] ^ ck[i % keylen]);
		}
		return Base64Encode(new string(c), Encoding.UTF8);
	}

	/// <summary>
	/// Substring counted in bytes of Encoding.Default, where any byte of 0x80 or more is treated as
	/// the first of a two-byte character, so characters are never split.
	/// </summary>
	public static string SubStringB(string str, int nStart, int nLen)
	{
		try {
			if (str != null && str != string.Empty)
			{
				Encoding enc = Encoding.Default;
				byte[] bStr = enc.GetBytes(str);
				int nStrLen = bStr.Length;
				
				// Clamp nStart to 0..byte count and nLen to the bytes left after nStart.
				if (nStart < 0) 
				{
					nStart = 0;
				} 
				else if (nStart > nStrLen) 
				{
					nStart = nStrLen;
				}
				
				if (nLen < 0) 
				{
					nLen = 0;
				} 
				else if (nLen > (nStrLen - nStart)) 
				{
					nLen = (nStrLen - nStart);
				}
				
				if (nStart < nStrLen) 
				{
					int tStart = 0;
					int i=0;
					if(nStart >=1) {
						// Walks from byte 0 to nStart, stepping two bytes over each lead byte; if
						// nStart falls inside a pair, tStart overshoots by one and nLen drops by
						// one.
						do {
							if (bStr[tStart] >= 0x80) {
								tStart++;
							}
							tStart++;
						} while (tStart < nStart);
						
						if (tStart > nStart) {
							nLen--;
						}
					}

					// i steps two for a lead byte, so it ends at nLen or nLen + 1. For bytes 41,
					// B0 A1, 42 with nStart 0 and nLen 2, i reaches 3, and nLengthToParse becomes
					// 3 - 2 = 1, giving just the first character.
					for (i = 0; i < nLen; i++) {
						if (bStr[tStart + i] >= 0x80) {
							i++;
						}
					}
					
					int nLengthToParse = (i <= nLen) ? i : (i - 2);
					
					if (nLengthToParse >= 1) {
						return enc.GetString(bStr, tStart, nLengthToParse);
					}
				}
			}
		} catch (Exception ex) {
			// Any exception, such as an index past the end of bStr, leads to an empty string like
			// other empty results.
			ex.ToString();
		}
		return string.Empty;
	}

	public static string MD5(byte[] bytes)
	{
		StringBuilder sb = new StringBuilder();
		MD5 md5_hash = new MD5CryptoServiceProvider();
		byte[] hash = md5_hash.ComputeHash(bytes);
		// Loop through each byte of the hashed data 
		// and format each one as a hexadecimal string.
		for (int i = 0; i < hash.Length; i++)
		{
			// Upper-case hex, two digits per byte, 32 characters for MD5.
			sb.Append(hash[i].ToString("X2"));
		}
		return sb.ToString();
	}

	public static string MD5(string str)
	{
		Byte[] bytes = Encoding.UTF8.GetBytes(str);
		return MD5(bytes);
	}

	public static string MD5(string str, Encoding encoding)
	{
		Byte[] bytes = encoding.GetBytes(str);
		return MD5(bytes);
	}

	public static string MD5File(string path)
	{
		string md5 = null;
		
		using (var md5Hash = System.Security.Cryptography.MD5.Create())
		{
			using (var bs = new BufferedStream(File.OpenRead(path), 1200000))
			{
				// BitConverter output with dashes removed and lower-cased, unlike MD5 and
				// MD5File2, which return upper-case hex.
				md5 = System.BitConverter.ToString(md5Hash.ComputeHash(bs)).Replace("-","").ToLower();
			}
		}
		
		return md5;
	}

	public static string MD5File2(string path)
	{
		StringBuilder sb = new StringBuilder();

		using (var md5Hash = System.Security.Cryptography.MD5.Create())
		{
			using (var file = File.OpenRead(path))
			{
				MD5 md5_hash = new MD5CryptoServiceProvider();
				// Hashes the raw file stream; the result is upper-case hex like MD5(byte[]).
				byte[] hash = md5_hash.ComputeHash(file);
				// Loop through each byte of the hashed data 
				// and format each one as a hexadecimal string.
				for (int i = 0; i < hash.Length; i++)
				{
					sb.Append(hash[i].ToString("X2"));
				}
			}
		}

		return sb.ToString();
	}

	public static T Parse<T>(string input) where T : struct
	{
		if (!typeof(T).IsEnum)
			throw new ArgumentException("Generic Type 'T' must be an Enum");
		if (string.IsNullOrEmpty(input))
			throw new ArgumentException("Input is undefined");
		// Matching ignores case; an unknown name makes Enum.Parse throw.
		return (T)Enum.Parse(typeof(T), input, true);
	}

	public static string GetUTF8Encoding(string _param)
	{
		if(_param == null)		return null;

		Encoding utf8 = Encoding.GetEncoding("utf-8");

		// Round trip through UTF-8; characters the encoder can't represent come back as its
		// fallback replacement.
		byte[] encodedBytes = utf8.GetBytes(_param);

		return utf8.GetString(encodedBytes);
	}

	public static string GetUTF16Encoding(string _param)
	{
		if(_param == null)		return null;
		
		Encoding utf16 = Encoding.GetEncoding("utf-16");		//utnicode
		
		byte[] encodedBytes = utf16.GetBytes(_param);
		
		return utf16.GetString(encodedBytes);
	}

	/// <summary>
	/// Shared by ParseData, GetParseData and ResetParseData; each ParseData call replaces the
	/// previous contents.
	/// </summary>
	private static Dictionary<string, string> m_response_data = new Dictionary<string, string>();

	public static void ParseData(string param)
	{
		m_response_data.Clear();

		string[] tokens = param.Split('&');

		foreach(string str in tokens)
		{
			// Splits on the first '=' only, so "a=b=c" maps a to "b=c"; a token without '=' maps
			// to an empty value, and a repeated key keeps its last value. Values are stored
			// without URL decoding.
			string[] tokens2 = str.Split(new char[] {'='}, 2);

			m_response_data[tokens2[0]] = tokens2.Length > 1 ? tokens2[1] : string.Empty;
		}
	}

	public static string GetParseData(string key)
	{
		if(!m_response_data.ContainsKey(key))	return null;

		return m_response_data[key];
	}

	public static void ResetParseData()
	{
		m_response_data.Clear();
	}

	public static byte[] MakeDummy(int size)
	{
		byte[] dummy = new byte[size];
		
		for(int i=0; i<size; i++)
		{
			// Rand(0, 255) is inclusive, so every byte value can occur.
			dummy[i] = (byte)Rand(0, 255);
		}

		return dummy;
	}
	public static void CreateDirectory(string path)
	{
		if (!Directory.Exists(path))
		{
			// Rebuilds the path one segment at a time, joined with '/'. For "/data/x" the first
			// segment is empty and is skipped, then "/data" and "/data/x" are created if missing.
			string[] dirs = path.Split(new char[]{'/', '\\'});
			string temp = string.Empty;
			for (int i = 0; i < dirs.Length; i++)
			{
				temp += dirs[i];

				if (temp != string.Empty && !Directory.Exists(temp)) { Directory.CreateDirectory(temp); }

				temp += "/";
			}
		}
	}

	public static bool IsValidBase64String(string text)
	{
		// Null, empty and text beginning with '{' are rejected before the regex runs.
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		if (text[0] == '{')
		{
			return false;
		}

		// The pattern is tied only to the end of the input and Regex.Matches searches anywhere, so
		// a match means the trimmed text ends in at least one complete four-character group of the
		// Base64 alphabet, with optional '=' padding.
		string pattern =
			"(?:[A-Za-z0-9+/]{4})*(?:[A-Za-z0-9+/]{2}==|[A-Za-z0-9+/]{3}=|[A-Za-z0-9+/]{4})$";

		MatchCollection matches = Regex.Matches(text.Trim(), pattern);

		return matches.Count > 0;
	}

	public static Material LoadTexture(string matPath, string texPath)
	{
		Material mat = Resources.Load<Material>(matPath);
		Texture2D tex = Resources.Load<Texture2D>(texPath);

		// The texture is set on the loaded material asset itself, so every user of that material
		// sees it.
		LoadTexture(ref mat, tex);

		return mat;
	}

	public static void LoadTexture(ref Material mat, Texture2D tex)
	{
		if(mat)
		{
			//IF MD NEEDS .MAINTEXUTRE!!
			mat.mainTexture = tex;
		}
		else
		{
			Debug.LogError("Material Not Found");
		}
	}

	public static void UnloadTexture(string matPath, string texPath)
	{
		Material mat = Resources.Load<Material>(matPath);
		Texture2D tex = Resources.Load<Texture2D>(texPath);
		UnloadTexture(mat, tex);
	}

	public static void UnloadTexture(Material mat2, Texture tex2)
	{
		if(mat2 != null)
		{
			// Only when a material exists: both assets are released with Resources.UnloadAsset,
			// and tex2 is unloaded only in that case.
			mat2.mainTexture = new Texture2D(1, 1);		//demo에는 이코드가 있지만 먼지는 모르겠음 - 텍스쳐입히기를 초기화하는건가?
			Resources.UnloadAsset(tex2);
			Resources.UnloadAsset(mat2);
		}
	}

	public static void LoadAnimationClip(Animation targetAnimation)
	{
		AnimationClip animationClip;
		foreach (AnimationState state in targetAnimation)
		{
			animationClip = targetAnimation.GetClip(state.name);
		}
	}

	T CopyComponent<T>(T original, GameObject destination) where T : Component
	{
		System.Type type = original.GetType();
		// Adds a component of the runtime type and copies public fields by reflection; properties
		// aren't copied.
		Component copy = destination.AddComponent(type);
		
		FieldInfo[] fields = type.GetFields();
		foreach (FieldInfo field in fields)
		{
			field.SetValue(copy, field.GetValue(original));
		}

		return copy as T;
	}

	public static float GetAngle(Vector3 vStart, Vector3 vEnd) {
		Vector3 v = vEnd - vStart;
		// Degrees counter-clockwise from +X in the XY plane, -180 to 180; from (0,0) to (0,1)
		// gives 90.
		return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
	}

	public static Vector2 GetDistanceWithAngle(float angle, float distance) {
		// The angle is taken in radians, while GetAngle returns degrees.
		return (new Vector2(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle)));
	}

	private static float getAngle(float x1, float y1, float x2, float y2) {
		float dx = x2 - x1;
		float dy = y2 - y1;
		// Arguments are (dx, dy), so the angle is measured from +Y toward +X: dx = 1, dy = 0 gives
		// 90.
		float rad = Mathf.Atan2(dx,dy);
		float degree = rad * Mathf.Rad2Deg;

		return degree;
	}

	public static Color hexToColor(string hex)
	{
		// Expects RRGGBB or RRGGBBAA after removing '#'; alpha defaults to 255, and fewer than six
		// digits make Substring throw.
		hex = hex.Replace("#", string.Empty);

		byte a = 255;
		byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

		if (hex.Length == 8)
		{
			a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
		}

		return new Color32(r, g, b, a);

	}

	public static void SetSpineDepth(SkeletonAnimation spine, int depth)
	{
		if(spine)
		{
			MeshRenderer mesh = spine.GetComponent<MeshRenderer>();
			if(mesh)
			{
				mesh.sortingOrder = depth;
			}
		}
	}

	public static void SetPanelDepth(UIPanel panel, int depth)
	{
		if(panel)
		{
			panel.depth = depth;
			// Sets both the NGUI depth and the renderer sorting order to one value.
			panel.sortingOrder = depth;
		}
	}

	public static void SetParticleDepth(ParticleSystem particle, int depth)
	{
		if(particle)
		{
			ParticleSystemRenderer psr = particle.GetComponent<ParticleSystemRenderer>();
			if(psr)
			{
				psr.sortingOrder = depth;
			}
		}
	}

	public static T CreateObject<T>(Transform parent, GameObject item, List<T> list = null) where T : class
	{
		if(parent && item)
		{
			GameObject obj = GameObject.Instantiate(item) as GameObject;
			if(obj)
			{
				// Assigning transform.parent keeps the world transform, so local scale is reset to
				// one afterwards.
				obj.transform.parent = parent;
				obj.transform.localScale = Vector3.one;
				T scp = obj.GetComponent<T>();
				if(list != null)
				{
					list.Add(scp);
				}
				return scp;
			}
		}
		// Null for class types when parent or item is missing or instantiation fails.
		return default(T);
	}

	public static int Random(float[] rates)
	{
		// Cumulative pick: for rates {0.2, 0.5, 0.3} and a draw of 0.6, 0.6 is not below 0.2 but
		// is below 0.7, so index 1 is returned.
		float random = UnityEngine.Random.Range(0f, 1f);
		float stage = 0f;
		for(int i=0 ; i<rates.Length ; ++i)
		{
			if(random < rates[i] + stage)
			{
				return i;
			}
			stage += rates[i];
		}
		// If rates sum below the draw the last index is returned; an empty array returns 0.
		return Mathf.Max(0, rates.Length-1);
	}

	public static void SetUISpriteFileName(UISprite sp, string s, bool autoSize = true)
	{
		if(sp)
		{
			sp.spriteName = s;

			if(autoSize)
			{
				UISpriteData sd = sp.GetAtlasSprite();
				if(sd != null)
				{
					// Sizes the sprite to its atlas size plus padding on both sides.
					sp.width = sd.width + sd.paddingLeft + sd.paddingRight;
					sp.height = sd.height + sd.paddingBottom + sd.paddingTop;
				}
			}
		}
	}

	public static void SetUITexture(UITexture uiTexture, string path, string s)
	{
		if(uiTexture)
		{
			// Loads from "UITexture/{path}/{s}" via ResourcesManager and sizes the widget to the
			// texture's pixel size.
			Texture2D texture = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture, string.Format("UITexture/{0}/{1}", path, s));
			if(texture)
			{
				uiTexture.mainTexture = texture;
				uiTexture.width = uiTexture.mainTexture.width;
				uiTexture.height = uiTexture.mainTexture.height;
			}
		}
	}

	public static float GetScreenSize()
	{
		float value = 0f;

		RuntimePlatform platform = Application.platform;
		
		if(platform == RuntimePlatform.IPhonePlayer)
		{
			Vector2 v = NGUITools.screenSize;
			// On iPhone, screens narrower than half their height, such as 1000 by 2200 at 0.45,
			// take 45 off the UI root's manual height.
			if(((v.x / v.y) < 0.5f))
			{
				value = -45;
			}
		}

		return UIManager.Instance.uiRoot.manualHeight + value;
	}

	public static Vector3 BezierCurve (float t, Vector3 p0, Vector3 p1) 
	{
		return (1f - t) * p0 + t * p1;
	}
	public static Vector3 BezierCurve (float t, Vector3 p0, Vector3 p1, Vector3 p2) 
	{
		// Quadratic curve by repeated linear interpolation; at t = 0.5 the result is 0.25 p0 + 0.5
		// p1 + 0.25 p2.
		Vector3 a = BezierCurve(t, p0, p1);
		Vector3 b = BezierCurve(t, p1, p2);
		return BezierCurve(t, a, b);
	}
}

/// <summary>
/// WELL512 random generator over 16 static state words shared by every caller.
/// </summary>
public class Well512
{
	static uint[] state = new uint[16];
	static uint index = 0;
	static Well512()
	{
		// Seeds each word from System.Random seeded with the current ticks; rand.Next() is
		// non-negative, so each seed word's top bit is zero.
		System.Random rand = new System.Random((int)System.DateTime.Now.Ticks);
		for(int n = 0; n < 16; n ++)
		{
			state[n] = (uint)rand.Next();
		}
	}
	
	internal static uint Next(int minValue, int maxValue)
	{
		// Returns minValue up to maxValue - 1 from the remainder of Next().
		return (uint)((long)Next() % (maxValue-minValue) + minValue);
	}
	
	public static uint Next(uint maxValue)
	{
		// A maxValue of zero throws DivideByZeroException.
		return Next() % maxValue;
	}
	
	public static uint Next()
	{
		uint a, b, c, d;
		a = state[index];
		// Masking with 15 wraps indices into 0..15, so index + 13 reads three words behind and
		// index + 9 reads seven behind.
		c = state[(index+13)&15];
		b = a^c^(a<<16)^(c<<15);
		c = state[(index+9)&15];
		c ^= (c>>11);
		a = state[index] = b^c;
		d = a^((a<<5)&0xda442d24U);
		// Adding 15 under the mask steps index back by one, where the next call starts.
		index = (index + 15)&15;
		a = state[index];
		state[index] = a^b^d^(a<<2)^(b<<18)^(c<<28);
		return state[index];
	}
}
