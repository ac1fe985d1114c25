/*
 * Packs rectangular PackedTexture images into one sheet of an atlas and builds the sheet's texture
 * from them. Free space is kept as a list of EmptyBin rectangles: Pack chooses the bin with the
 * highest FillTest score, stores the texture's pixel rectangle and replaces that bin with the
 * strips left over. Apply then copies each texture's pending pixels into SheetTexture through
 * CopyTexture, which turns the rectangle into 0–1 coordinates. TryReduceSize repacks pixel
 * rectangles into smaller temporary sheets, so like Pack it belongs before Apply.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class AtlasSheet : ScriptableObject
{
	[SerializeField]
	protected int _width = 0;
	
	[SerializeField]
	protected int _height = 0;
	
	public int Width
	{
		get
		{
			return this._width;
		}
		private set
		{
			this._width = value;
		}
	}
	
	public int Height 
	{
		get
		{
			return this._height;
		}
		private set
		{
			this._height = value;
		}
	}
	
	public float PixelUCorrection
	{
		get
		{
			// Half a texel in UV units, e.g. 0.5 / 1024 = 0.00048828125 for a 1024-wide sheet.
			return 0.5f / this._width;
		}
	}

	public float PixelVCorrection
	{
		get
		{
			return 0.5f / this._height;
		}
	}
	public Material SheetMaterial;
	public Texture2D SheetTexture;

	[SerializeField]
	protected TextureAtlas _atlas;
	public TextureAtlas Atlas
	{
		get
		{
			return this._atlas;
		}
		private set
		{
			this._atlas = value;	
		}
	}
	
	[SerializeField]
	public List<PackedTexture> ContainedTextures = new List<PackedTexture>();
	
	[Serializable]
	public class EmptyBin
	{
		public const int minSize = 5;
		
		public int X;
		public int Y;
		public int Width;
		public int Height;
		
		public float reversedArea;
		
		public EmptyBin(int x, int y, int w, int h) 
		{
			this.X = x;
			this.Y = y;
			this.Width = w;
			this.Height = h;
			
			// Holds h / w, so FillTest scores a 20x10 piece in a 100x50 bin as 200 * 0.5 = 100.
			reversedArea = (1.0f / w) * h;
		}
		
		/// <summary>
		/// Returns -1 when the piece does not fit and float.MaxValue for an exact fit; Pack starts
		/// from -1 and needs a strictly higher score, so a bin that cannot hold the piece is never
		/// picked.
		/// </summary>
		public float FillTest(int w, int h)
		{
			if(w > this.Width || h > this.Height) 
				return -1;
			
			if(w == this.Width && h == this.Height)
				return float.MaxValue;
			
			return w * h * reversedArea;
		}
		
		/// <summary>
		/// Splits the leftover into a strip to the right of the piece (its height) and a full-width
		/// strip below it; e.g. a 100x100 bin at 0,0 filled with 30x40 yields 70x40 at 30,0 and
		/// 100x60 at 0,40.
		/// </summary>
		public List<EmptyBin> Fill(int w, int h)
		{
			List<EmptyBin> newBins = new List<EmptyBin>();
			
			int remW = this.Width - w;
			int remH = this.Height - h;
			
			// Strips of minSize pixels or less are dropped and that space is never reused.
			if(remW > minSize)
			{
				newBins.Add(new EmptyBin(this.X + w, this.Y, remW, h));
				
				if(remH > minSize)
				{
					newBins.Add(new EmptyBin(this.X, this.Y + h, this.Width, remH));
				}
			}
			else
			{
				if(remH > minSize)
				{
					newBins.Add(new EmptyBin(this.X, this.Y + h, this.Width, remH));
				}
			}
			
			return newBins;
		}
	}
	
	[SerializeField]
	protected List<EmptyBin> emptyBins = new List<EmptyBin>();
	
	public bool SanityCheck()
	{
		if(this.ContainedTextures == null) 
		{
			Debug.Log("Sanity check - contained textures null");
			return false;
		}
		
		foreach(PackedTexture p in this.ContainedTextures)
		{
			if(p == null) 
			{
				Debug.Log("Sanity check, contains null texture", this);
				return false;
			}
		}
		return true;
	}
	
	public static AtlasSheet Create(TextureAtlas boss, int index)
	{
		AtlasSheet sheet = ScriptableObject.CreateInstance<AtlasSheet>();
		sheet.Init(boss, index);
		
		return sheet;
	}
	
	/// <summary>
	/// Gets no name; TryReduceSize uses such sheets only as scratch space.
	/// </summary>
	protected static AtlasSheet CreateNew(TextureAtlas boss, int width, int height)
	{
		AtlasSheet sheet = ScriptableObject.CreateInstance<AtlasSheet>();
		
		sheet.Atlas = boss;
		sheet.Width = width;
		sheet.Height = height;
		sheet.emptyBins.Add(new EmptyBin(0, 0, width, height));
		
		return sheet;
	}
	
	public void SetToNewAtlas(TextureAtlas atlas)
	{
		this.Atlas = atlas;
	}
	
	protected void Init(TextureAtlas boss, int index)
	{
		Debug.Log("Creating sprite sheet " + index);
		this.Atlas = boss;
		int maxSize = boss.MaxSize;
		
		this.Width = maxSize;
		this.Height = maxSize;
		
		this.emptyBins.Add(new EmptyBin(0, 0, maxSize, maxSize));
		
		name = boss.name + index;
	}
	
	protected void CreateSheetTexture()
	{
		this.SheetTexture = new Texture2D(this.Width, this.Height, TextureFormat.ARGB32, false);
		
		for(int i = 0; i < this.Width; ++i)
		{
			for(int j = 0; j < this.Height; ++j)
			{
				// Starts fully transparent so padding and unused areas show nothing.
				SheetTexture.SetPixel(i, j, new Color(0, 0, 0, 0));
			}
		}
		SheetTexture.wrapMode = TextureWrapMode.Clamp;
		SheetTexture.name = this.name;
	}
	
	public bool Pack(PackedTexture tex)
	{
		EmptyBin best = null;
		float currentFit = -1;
		foreach(EmptyBin bin in this.emptyBins)
		{
			// Padding is added to the space tested and consumed but not to the stored rectangle
			// below, leaving a gap right of and below each texture.
			float test = bin.FillTest(tex.Width + this.Atlas.Padding, tex.Height + this.Atlas.Padding);
			
			if(test > currentFit)
			{
				best = bin;
				currentFit = test;
			}
		}
		
		if(best != null)
		{
			// Pixel coordinates at this point; CopyTexture later divides them by the sheet size.
			tex.u0 = best.X;
			tex.u1 = best.X + tex.Width;
			tex.v0 = best.Y;  
			tex.v1 = best.Y + tex.Height;
			
			tex.Sheet = this;
			
			this.emptyBins.Remove(best);
			this.emptyBins.AddRange(best.Fill(tex.Width + this.Atlas.Padding, tex.Height + this.Atlas.Padding));
			
			this.ContainedTextures.Add(tex);
			
			return true;
		}
		
		return false;
	}
	
	protected void CopyTexture(PackedTexture tex)
	{
		if(this.SheetTexture == null)
			this.CreateSheetTexture();
		
		this.SheetTexture.SetPixels((int)tex.u0, (int)tex.v0, tex.Width, tex.Height, tex.sourcePixels);
		
		// This division makes CopyTexture one-shot per texture: Apply skips a texture once its
		// pixels are dropped, as its values are then already normalised.
		tex.u0 /= (float)Width;
		tex.u1 /= (float)Width;
		tex.v0 /= (float)Height;
		tex.v1 /= (float)Height;

		// Dropping the source pixels after copying marks the texture as copied.
		tex.sourcePixels = null;
	}
	
	public void ReplacePackedTexture(PackedTexture original, PackedTexture newtex)
	{
		if(ContainedTextures == null) throw new Exception("NULL CONTAINED TEXTURES!" + name);
		if(!ContainedTextures.Remove(original))
			Debug.LogWarning("can't remove texture " + original.name + " from the sheet!");
		
		newtex.CloneDataFrom(original);
		ContainedTextures.Add(newtex);
		
		// Destroy is not allowed outside play mode, so the editor needs DestroyImmediate.
		if(Application.isEditor && !Application.isPlaying)
			DestroyImmediate(original);
		else Destroy(original);
	}
	
	public void Apply()
	{
		if(this.SheetTexture == null)
			this.CreateSheetTexture();
		
		foreach(PackedTexture tex in this.ContainedTextures)
		{
			// Only textures whose pixels have not yet been copied are written.
			if(tex.sourcePixels != null && tex.sourcePixels.Length > 0)
				this.CopyTexture(tex);
		}
		
		this.SheetTexture.Apply();
	}
	
	public PackedTexture FindByName(string name)
	{
		foreach(PackedTexture p in this.ContainedTextures)
		{
			if(p == null) Debug.LogError("Sheet contains null texture! " + this.name, this);
			else if(p.name == name) 
				return p;
		}
		return null;
	}
	
	public void TryReduceSize()
	{
		// At least 1, so the candidate sizes below start above zero and doubling grows them even on
		// a sheet with no textures.
		int maxWidth = 1;
		int maxHeight = 1;
		float totalArea = 0;
		foreach(var tex in ContainedTextures)
		{
			maxWidth = Math.Max(maxWidth, tex.Width);
			maxHeight = Math.Max(maxHeight, tex.Height);
			totalArea += tex.Width * tex.Height;
		}

		int oldArea = Width * Height;
		// Only tries when the textures cover at most half the sheet, e.g. 524288 pixels on a
		// 1024x1024 sheet.
		if(totalArea > oldArea * 0.5f) return;

		// The first candidate is the smallest power-of-two size that can hold the largest texture.
		int candWidth = Mathf.NextPowerOfTwo(maxWidth);
		int candHeight = Mathf.NextPowerOfTwo(maxHeight);
		int candType = 0;
		int resetWidthSum = candWidth, resetHeightSum = candHeight;

		// A failed Pack still overwrites rectangles of the textures it placed, so they are saved
		// here; keyed by name, so each contained texture needs a distinct name.
		Dictionary<string, float[]> restoreUVData = new Dictionary<string, float[]>(ContainedTextures.Count);
		foreach(var tex in ContainedTextures)
		{
			float[] uvData = { tex.u0, tex.u1, tex.v0, tex.v1 };
			restoreUVData.Add(tex.name, uvData);
		}

		//repack the textures in an increasing order until either:
		//- succeed
		//- exceed the size of current atlas
		while(candWidth <= Width && candHeight <= Height)
		{
			// Sizes with less area than the textures need are skipped without packing.
			if(candWidth * candHeight > totalArea)
			{
				Debug.Log("Attempting reduce to " + candWidth + ": " + candHeight);
				AtlasSheet newSheet = CreateNew(Atlas, candWidth, candHeight);
				bool success = true;
				foreach(var tex in ContainedTextures)
				{
					if(!newSheet.Pack(tex))
					{
						success = false;
						break;
					}
				}
				
				if(success)
				{
					Width = newSheet.Width;
					Height = newSheet.Height;
					emptyBins.Clear();
					emptyBins = newSheet.emptyBins;
				}
				else
				{
					foreach(var tex in ContainedTextures)
					{
						float[] uv = restoreUVData[tex.name];
						tex.u0 = uv[0];
						tex.u1 = uv[1];
						tex.v0 = uv[2];
						tex.v1 = uv[3];
					}
				}

				foreach(var tex in ContainedTextures)
				{
					// Packing into newSheet pointed each texture at it, so ownership is set back
					// to this sheet before newSheet is destroyed.
					tex.Sheet = this;
				}
				if(Application.isEditor && !Application.isPlaying)
					DestroyImmediate(newSheet);
				else Destroy(newSheet);
				
				if(success)
				{
					Debug.Log("Reduced sheet size to "+ Width + " : "+ Height);
					return;
				}
			}

			// When the base width already equals the sheet's width, widening is skipped and only
			// the height grows.
			if(resetWidthSum == Width && candType == 0)
				candType = 1;

			// Each round tries the base size, then double width, then double both, then doubles
			// the base; e.g. largest texture 100x60 tries 128x64, 256x64, 256x128, then restarts
			// from 256x128.
			switch(candType)
			{
				case 0:
					candWidth <<= 1;
					candType = 1;
					break;
				case 1:
					candHeight <<= 1;
					candType = 2;
					break;
				case 2:
					candType = 0;
					resetWidthSum <<= 1;
					resetHeightSum <<= 1;

					candWidth = resetWidthSum;
					candHeight = resetHeightSum;
					break;
			}
			Debug.Log("Another check to " + candWidth + ": " + candHeight);
		}
	}
	
	public bool CheckForOptimization()
	{
		//check if 60% of the sheet is empty
		float totalPixels = 0;
		
		foreach(PackedTexture tex in ContainedTextures)
		{
			totalPixels += tex.Width * tex.Height;
		}
		
		float full = Width * Height;
		
		// Reports a candidate when the textures cover at most 40% of the sheet, e.g. 104857.6
		// pixels on 512x512.
		if(totalPixels > 0.4f * full)
			return false;
		
		Debug.Log("Sheet "+ this.name + " could possibly be optimized", this);
		return true;
	}
}
