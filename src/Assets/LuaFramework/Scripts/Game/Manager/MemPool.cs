/*
 * Hands out reusable fixed-size byte buffers. The pool preallocates MemBlocks; getMemBlock takes
 * the first free block or allocates a new one when the list is empty, and recycleMemBlock returns
 * a block to the free list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LuaFramework.Scripts.Game.Manager
{
	class MemPool
	{
		List<MemBlock> unusedMemBlocks = new List<MemBlock>();

		int m_nMemBlockSize;

		int m_nItemSize;

		public MemPool (int nMemBlockSize,int nItemSize)
		{
			m_nMemBlockSize = nMemBlockSize;

			m_nItemSize = nItemSize;

			// The first argument is a block count, so (4, 1024) preallocates four 1024-byte
			// buffers.
			for(int i=0;i<nMemBlockSize;i++)
			{
                unusedMemBlocks.Add (new MemBlock (this,new byte[m_nItemSize], m_nItemSize));
			}
		}

		public MemBlock getMemBlock()
		{
			MemBlock mb;
			if (unusedMemBlocks.Count > 0) 
			{
				mb = unusedMemBlocks [0];
				unusedMemBlocks.Remove (mb);
			}
			else
            {
                mb = new MemBlock (this,new byte[m_nItemSize], m_nItemSize);
			}

			return mb;
		}

		public void recycleMemBlock(MemBlock item)
		{
			unusedMemBlocks.Add(item);
		}

		public int getItemSize()
		{
			return m_nItemSize;
		}
	}

	class MemBlock
	{
		public byte[] m_data;

		int m_length;

		MemPool m_MemPool;

		public MemBlock (MemPool memPool,byte[] data, int length = 0)
		{
			m_MemPool = memPool;

			m_data = data;

			m_length = length;
		}

		public void setLength(int length)
		{

			// Clamped to [0, item size]: with an item size of 1024, setLength(2000) stores 1024
			// and setLength(-5) stores 0.
			m_length = Mathf.Clamp(length,0,m_MemPool.getItemSize());
		}

		public int getLength()
		{
			return m_length;
		}
	}

}
