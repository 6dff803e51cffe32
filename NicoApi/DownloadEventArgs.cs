/*
 * Carries download progress to event handlers as a read byte count, a total byte count and an
 * optional file name. All three values are fixed at construction, and Complete is derived from the
 * two counts.
 */
using System;

namespace NicoApi
{
    /// <summary>
    /// WebClientでダウンロードする時に使われます。
    /// ダウンロードデータを格納する
    /// コンテナクラスです。
    /// </summary>
    public class DownloadEventArgs : System.EventArgs
    {
        private readonly long readByte;              // ダウンロード済みのバイト数
        private readonly long totalByte;             // ダウンロードファイルのバイト数
        private readonly string fileName;            // ファイル名

        // コンストラクタ
        // ダウンロードが完了するまで呼ばれ、ダウンロードの進行状況を返します。
        public DownloadEventArgs( long readByte, long totalByte ) :
            this( readByte, totalByte, null )
        {
        }
        // ダウンロードが完了するまで呼ばれて、ファイル名、ダウンロードの進行状況を返します。
        public DownloadEventArgs( long readByte, long totalByte, string fileName )
        {
            this.readByte = readByte;
            this.totalByte = totalByte;
            // The two-argument constructor passes null here, so FileName can be null.
            this.fileName = fileName;
        }

        // ダウンロード済みのバイト数
        public long ReadByte
        {
            get { return readByte; }
        }
        // ダウンロードファイルのバイト数
        public long TotalByte
        {
            get { return totalByte; }
        }
        // ファイル名
        public string FileName
        {
            get { return fileName; }
        }
        // ダウンロードが完了したらtrue
        public bool Complete
        {
            // Only exact equality counts: 500 of 1000 gives false and 1000 of 1000 gives true. A
            // read count past the total also gives false.
            get { return ( readByte == totalByte ); }
        }
    };
}
