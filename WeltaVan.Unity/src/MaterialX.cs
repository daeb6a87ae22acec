/*
 * Value description of a material, made of a texture resource path and a lit or unlit flag.
 * ToMaterial looks up a static DefaultDict keyed by MaterialX, so descriptions that compare equal
 * under Equals and GetHashCode map to one cached Material. ToMaterialForce loads the texture and
 * picks the shader from the lit flag and from whether the texture format has alpha.
 */
using System;
using UnityEngine;

namespace WeltaVan{

	public class MaterialX : IEquatable<MaterialX>{

		public readonly string MainTex;
		public readonly bool Unlit;

		public MaterialX(string mainTex, bool unlit = false){
			MainTex = mainTex;
			Unlit = unlit;
		}

		#region converter

		private static Material ToMaterialForCache(MaterialX source){
			return source.ToMaterialForce();
		}

		/// <summary>
		/// Static and shared, so every equal description gets the same Material object; changing
		/// that material's properties affects all its users.
		/// </summary>
		private static DefaultDict<MaterialX, Material> Materials = new DefaultDict<MaterialX, Material>(ToMaterialForCache);
		public Material ToMaterial(){
			return Materials[this];
		}

		private Material ToMaterialForce(){
			Texture2D tex = Loader.Load<Texture2D>(MainTex);

			// Lit textures use "Diffuse", or "Transparent/Diffuse" when the format has alpha.
			// Unlit textures use "Unlit/Transparent" with alpha, else "Unlit/Texture".
			string name = "";
			// Example: an unlit texture with alpha gives "Unlit/Transparent"; a lit RGB24 texture
			// gives "Diffuse".
			if(Unlit){
				name += "Unlit/";
				if(tex.format.HasAlpha()){
					name += "Transparent";
				} else {
					name += "Texture";
				}
			} else {
				if(tex.format.HasAlpha()){
					name += "Transparent/";
				}
				name += "Diffuse";
			}

			Material ret = new Material(Shader.Find(name));
			if(MainTex != null){
				ret.SetTexture("_MainTex", tex);
			}

			return ret;
		}

		#endregion

		#region objects
		public override int GetHashCode(){
			// Hashes the same two fields that Equals compares; for example, path "Menu/bg" lit
			// gives "Menu/bg:False".
			return StringExtensions.Join(":", new string[]{this.MainTex, this.Unlit.ToString()}).GetHashCode();
		}

		public bool Equals(MaterialX other){
			return
				this.MainTex == other.MainTex &&
				this.Unlit == other.Unlit
			;
		}
		#endregion

		#region implicit converters
		
		/// <summary>
		/// Lets a bare texture path be passed wherever a lit MaterialX is expected.
		/// </summary>
		public static implicit operator MaterialX(string mainTex){
			return new MaterialX(mainTex);
		}
		#endregion
	}
}
