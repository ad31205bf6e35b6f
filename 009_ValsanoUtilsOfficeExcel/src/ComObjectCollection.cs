/*
 * Keeps a reference count per COM object in a Hashtable so that each Append can be paired with a
 * ReleaseComObject, and any leftovers can be freed at the end with FinalReleaseComObjects. Append
 * adds an object with count 1 or raises its count. ReleaseComObject lowers the count, drops the
 * entry at zero, and calls Marshal.ReleaseComObject once per call. FinalReleaseComObjects calls
 * Marshal.FinalReleaseComObject on every remaining key and then empties the table. When the
 * collection is constructed with false, Append and ReleaseComObject return at once, so nothing is
 * tracked or released through them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Valsano.Utils.Office.Excel
{
    /// <summary>
    /// COMオブジェクトコレクション
    /// 与えられたオブジェクトの呼び出し回数をカウントする
    /// </summary>
    public class ComObjectCollection
    {
        /// <summary>
        /// Keys are the COM objects themselves and values are boxed int counts; lookups use the
        /// Hashtable's default equality and hashing for the object.
        /// </summary>
        private System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
        /// <summary>
        /// ReleaseComObjectするか
        /// </summary>
        private Boolean bReleseComObject = true;

        /// <summary>
        /// COMオブジェクトコレクション(Marshal.ReleaseComObject()呼び出し自動管理)
        /// </summary>
        public ComObjectCollection()
            : this(true)
        {
        }
        /// <summary>
        /// COMオブジェクトコレクション
        /// </summary>
        /// <param name="bReleseComObject">Marshal.ReleaseComObject()呼び出しの自動管理をするか</param>
        public ComObjectCollection(Boolean bReleseComObject)
        {
            this.bReleseComObject = bReleseComObject;
        }
        /// <summary>
        /// COMオブジェクトをコレクションに追加する
        /// </summary>
        /// <param name="comObject"></param>
        public void Append(object comObject)
        {
            if (!bReleseComObject)
            {
                return;
            }
            // A second Append of the same object raises its count, e.g. two Appends leave 2, so
            // two ReleaseComObject calls are needed before the entry is removed.
            if (Contains(comObject))
            {
                IncrementCounter(comObject);
                return;
            }
            hashTable.Add(comObject, 1);
        }
        /// <summary>
        /// COMオブジェクトをリリースする
        /// </summary>
        /// <param name="comObject"></param>
        /// <remarks>
        /// サーバー側でのリソース解放にはGC.Collect()が必要
        /// 1つのオブジェクトに大量のリソースが使われている場合は、
        /// リリースの都度GC.Collect()を呼ぶのが良い
        /// </remarks>
        public void ReleaseComObject(object comObject)
        {
            if (!bReleseComObject)
            {
                return;
            }
            // This flag is true only while FinalReleaseComObjects runs, so any ReleaseComObject
            // call made in that window returns here without touching the table being emptied.
            if (bFinalRelease)
            {
                return;
            }
            if (comObject == null)
            {
                return;
            }
            // Objects that were never appended, or were already dropped when their count reached
            // zero, are not released here, so Marshal.ReleaseComObject is only called for tracked
            // objects.
            if (!Contains(comObject))
            {
                return;
            }
            DecrementCounter(comObject);
            if (Counter(comObject) <= 0)
            {
                hashTable.Remove(comObject);
            }
            // The runtime wrapper is released once per call, even when the tracked count is still
            // above zero.
            Marshal.ReleaseComObject(comObject);
        }
        private bool bFinalRelease = false;
        /// <summary>
        /// 未リリースのCOMオブジェクトを解放する
        /// </summary>
        public void FinalReleaseComObjects()
        {
            bFinalRelease = true;
            if (bReleseComObject)
            {
                List<object> keyList = new List<object>();
                foreach (object key in hashTable.Keys)
                {
                    keyList.Add(key);
                }
                foreach (object key in keyList)
                {
                    //推奨ではないらしいが仕方がない・・・
                    Marshal.FinalReleaseComObject(key);
                }
            }
            // The table is cleared even when automatic release is off, and the flag is reset
            // afterwards so the collection can be reused.
            hashTable.Clear();
            bFinalRelease = false;
        }
        /// <summary>
        /// COMオブジェクトコレクションに指定されたオブジェクトがあるかどうか
        /// </summary>
        /// <param name="comObject"></param>
        /// <returns></returns>
        public bool Contains(object comObject)
        {
            return hashTable.Contains(comObject);
        }
        /// <summary>
        /// COMオブジェクトの呼び出し回数をカウントして返す
        /// </summary>
        /// <param name="comObject"></param>
        /// <returns></returns>
        public int Counter(object comObject)
        {
            // The Hashtable indexer returns null for a missing key, so an untracked object reports
            // 0.
            object count = hashTable[comObject];
            if (count != null)
            {
                return (int)count;
            }
            return 0;
        }

        private void IncrementCounter(object comObject)
        {
            hashTable[comObject] = Counter(comObject) + 1;
        }
        private void DecrementCounter(object comObject)
        {
            hashTable[comObject] = Counter(comObject) - 1;
        }
    }
}
