/*
 * Tests the Parameters collection and its SqlCommand helpers. Add and Insert return the new count.
 * Lookups by position or by name return null when nothing matches. SetParametersTo replaces a
 * command's existing parameters. AddImage and AddBinary turn bytes into sized SqlParameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using Xunit;

namespace GARTAREX.Library.Tests
{
    public class ParametersTests
    {
        [Fact]
        public void AddsInsertsFindsAndRemoves()
        {
            Parameters parameters = new Parameters();
            // Add returns the count after adding, 1 here, and Insert then returns 2.
            Assert.Equal(1, parameters.Add("@Name", SqlDbType.NVarChar, 50, "first"));
            Assert.Equal(2, parameters.Insert(0, "@Id", SqlDbType.Int, 4));

            Assert.Equal("@Id", parameters[0].ParameterName);
            // SourceColumn is the parameter name without its leading "@".
            Assert.Equal("Name", parameters["@Name"].SourceColumn);
            Assert.Equal("first", parameters[1].Value);
            // An index past the end gives null instead of throwing.
            Assert.Null(parameters[2]);
            Assert.Null(parameters["@Missing"]);

            // Removing by name shifts later parameters down, so @Name moves to index 0.
            parameters.Remove("@Id");
            Assert.Equal("@Name", parameters[0].ParameterName);
            parameters.Remove(0);
            Assert.Equal(0, parameters.Count);
        }

        [Fact]
        public void SetsParametersOnACommandInPlaceOfItsOwn()
        {
            // The cast makes 7 bind as the parameter's value.
            Parameters parameters = new Parameters(new[] { new Parameter("@Id", SqlDbType.Int, 4, (object)7) });
            SqlCommand command = new SqlCommand();
            command.Parameters.Add("@Old", SqlDbType.Int);

            parameters.SetParametersTo(command.Parameters, parameters);

            // The command's earlier @Old parameter is gone, leaving only the set ones.
            Assert.Equal(1, command.Parameters.Count);
            Assert.Equal(7, command.Parameters["@Id"].Value);
        }

        [Fact]
        public void AddsAnImageFromAFile()
        {
            // A unique temporary path keeps test runs from colliding.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bmp");
            using (Bitmap bitmap = new Bitmap(2, 2))
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Bmp);

            SqlParameter image = new Parameters().AddImage("@Picture", path);

            byte[] data = (byte[])image.Value;
            Assert.Equal(SqlDbType.Image, image.SqlDbType);
            // Size is set to the byte length of the file contents.
            Assert.Equal(data.Length, image.Size);
            // BMP files start with the bytes "BM", which shows the raw file was read.
            Assert.Equal((byte)'B', data[0]);
            Assert.Equal((byte)'M', data[1]);
            // A file that does not exist raises System.Exception.
            Assert.Throws<Exception>(() => new Parameters().AddImage("@Picture", "picture.png"));
        }

        [Fact]
        public void RefusesBinaryOver8000Bytes()
        {
            // 8000 bytes is the largest accepted size, and one byte more throws.
            Assert.Equal(8000, new Parameters().AddBinary("@Data", new byte[8000]).Size);
            Assert.Throws<Exception>(() => new Parameters().AddBinary("@Data", new byte[8001]));
        }
    }
}
