/*
 * Lays out the game-button, hat, multimedia, layer, backlight and serial-settings controls on the
 * form's tabs, and wires many checkboxes to shared handlers.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using PIEHid32Net;

namespace TellaNor
{
    public partial class Form1 : Form, PIEDataHandler, PIEErrorHandler
    {
        /// <summary>
        /// Game checkbox Tags run from 0 to 31, and hat Tags continue from 32, so each checkbox
        /// carries its own Tag number.
        /// </summary>
        private void InitializeComponentPart3()
        {
            this.ChkGameHat6.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // ChkGameHat5
            // 
            this.ChkGameHat5.AutoSize = true;
            this.ChkGameHat5.Location = new Point(150, 19);
            this.ChkGameHat5.Margin = new Padding(2);
            this.ChkGameHat5.Name = "ChkGameHat5";
            this.ChkGameHat5.Size = new Size(32, 17);
            this.ChkGameHat5.TabIndex = 12;
            this.ChkGameHat5.Tag = "36";
            this.ChkGameHat5.Text = "5";
            this.ChkGameHat5.UseVisualStyleBackColor = true;
            this.ChkGameHat5.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // ChkGameHat4
            // 
            this.ChkGameHat4.AutoSize = true;
            this.ChkGameHat4.Location = new Point(114, 19);
            this.ChkGameHat4.Margin = new Padding(2);
            this.ChkGameHat4.Name = "ChkGameHat4";
            this.ChkGameHat4.Size = new Size(32, 17);
            this.ChkGameHat4.TabIndex = 11;
            this.ChkGameHat4.Tag = "35";
            this.ChkGameHat4.Text = "4";
            this.ChkGameHat4.UseVisualStyleBackColor = true;
            this.ChkGameHat4.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // ChkGameHat3
            // 
            this.ChkGameHat3.AutoSize = true;
            this.ChkGameHat3.Location = new Point(78, 19);
            this.ChkGameHat3.Margin = new Padding(2);
            this.ChkGameHat3.Name = "ChkGameHat3";
            this.ChkGameHat3.Size = new Size(32, 17);
            this.ChkGameHat3.TabIndex = 10;
            this.ChkGameHat3.Tag = "34";
            this.ChkGameHat3.Text = "3";
            this.ChkGameHat3.UseVisualStyleBackColor = true;
            this.ChkGameHat3.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // ChkGameHat2
            // 
            this.ChkGameHat2.AutoSize = true;
            this.ChkGameHat2.Location = new Point(42, 19);
            this.ChkGameHat2.Margin = new Padding(2);
            this.ChkGameHat2.Name = "ChkGameHat2";
            this.ChkGameHat2.Size = new Size(32, 17);
            this.ChkGameHat2.TabIndex = 9;
            this.ChkGameHat2.Tag = "33";
            this.ChkGameHat2.Text = "2";
            this.ChkGameHat2.UseVisualStyleBackColor = true;
            this.ChkGameHat2.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // ChkGameHat1
            // 
            this.ChkGameHat1.AutoSize = true;
            this.ChkGameHat1.Location = new Point(6, 19);
            this.ChkGameHat1.Margin = new Padding(2);
            this.ChkGameHat1.Name = "ChkGameHat1";
            this.ChkGameHat1.Size = new Size(32, 17);
            this.ChkGameHat1.TabIndex = 8;
            this.ChkGameHat1.Tag = "32";
            this.ChkGameHat1.Text = "1";
            this.ChkGameHat1.UseVisualStyleBackColor = true;
            this.ChkGameHat1.CheckedChanged += new System.EventHandler(this.ChkGameHat1_CheckedChanged);
            // 
            // ChkGameRepeat
            // 
            this.ChkGameRepeat.AutoSize = true;
            this.ChkGameRepeat.Location = new Point(15, 356);
            this.ChkGameRepeat.Name = "ChkGameRepeat";
            this.ChkGameRepeat.Size = new Size(82, 17);
            this.ChkGameRepeat.TabIndex = 1;
            this.ChkGameRepeat.Text = "Repeat Key";
            this.ChkGameRepeat.UseVisualStyleBackColor = true;
            this.ChkGameRepeat.CheckedChanged += new System.EventHandler(this.ChkGameRepeat_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ChkGame32);
            this.groupBox2.Controls.Add(this.ChkGame31);
            this.groupBox2.Controls.Add(this.ChkGame30);
            this.groupBox2.Controls.Add(this.ChkGame29);
            this.groupBox2.Controls.Add(this.ChkGame28);
            this.groupBox2.Controls.Add(this.ChkGame27);
            this.groupBox2.Controls.Add(this.ChkGame26);
            this.groupBox2.Controls.Add(this.ChkGame25);
            this.groupBox2.Controls.Add(this.ChkGame24);
            this.groupBox2.Controls.Add(this.ChkGame23);
            this.groupBox2.Controls.Add(this.ChkGame22);
            this.groupBox2.Controls.Add(this.ChkGame21);
            this.groupBox2.Controls.Add(this.ChkGame20);
            this.groupBox2.Controls.Add(this.ChkGame19);
            this.groupBox2.Controls.Add(this.ChkGame18);
            this.groupBox2.Controls.Add(this.ChkGame17);
            this.groupBox2.Controls.Add(this.ChkGame16);
            this.groupBox2.Controls.Add(this.ChkGame15);
            this.groupBox2.Controls.Add(this.ChkGame14);
            this.groupBox2.Controls.Add(this.ChkGame13);
            this.groupBox2.Controls.Add(this.ChkGame12);
            this.groupBox2.Controls.Add(this.ChkGame11);
            this.groupBox2.Controls.Add(this.ChkGame10);
            this.groupBox2.Controls.Add(this.ChkGame9);
            this.groupBox2.Controls.Add(this.ChkGame8);
            this.groupBox2.Controls.Add(this.ChkGame7);
            this.groupBox2.Controls.Add(this.ChkGame6);
            this.groupBox2.Controls.Add(this.ChkGame5);
            this.groupBox2.Controls.Add(this.ChkGame4);
            this.groupBox2.Controls.Add(this.ChkGame3);
            this.groupBox2.Controls.Add(this.ChkGame2);
            this.groupBox2.Controls.Add(this.ChkGame1);
            this.groupBox2.Location = new Point(9, 15);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(340, 113);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Game Buttons";
            // 
            // ChkGame32
            // 
            this.ChkGame32.Location = new Point(303, 88);
            this.ChkGame32.Name = "ChkGame32";
            this.ChkGame32.Size = new Size(40, 17);
            this.ChkGame32.TabIndex = 31;
            this.ChkGame32.Tag = "31";
            this.ChkGame32.Text = "32";
            this.ChkGame32.UseVisualStyleBackColor = true;
            this.ChkGame32.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame31
            // 
            this.ChkGame31.Location = new Point(261, 88);
            this.ChkGame31.Name = "ChkGame31";
            this.ChkGame31.Size = new Size(40, 17);
            this.ChkGame31.TabIndex = 30;
            this.ChkGame31.Tag = "30";
            this.ChkGame31.Text = "31";
            this.ChkGame31.UseVisualStyleBackColor = true;
            this.ChkGame31.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame30
            // 
            this.ChkGame30.Location = new Point(218, 88);
            this.ChkGame30.Name = "ChkGame30";
            this.ChkGame30.Size = new Size(40, 17);
            this.ChkGame30.TabIndex = 29;
            this.ChkGame30.Tag = "29";
            this.ChkGame30.Text = "30";
            this.ChkGame30.UseVisualStyleBackColor = true;
            this.ChkGame30.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame29
            // 
            this.ChkGame29.Location = new Point(176, 88);
            this.ChkGame29.Name = "ChkGame29";
            this.ChkGame29.Size = new Size(40, 17);
            this.ChkGame29.TabIndex = 28;
            this.ChkGame29.Tag = "28";
            this.ChkGame29.Text = "29";
            this.ChkGame29.UseVisualStyleBackColor = true;
            this.ChkGame29.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame28
            // 
            this.ChkGame28.Location = new Point(133, 88);
            this.ChkGame28.Name = "ChkGame28";
            this.ChkGame28.Size = new Size(40, 17);
            this.ChkGame28.TabIndex = 27;
            this.ChkGame28.Tag = "27";
            this.ChkGame28.Text = "28";
            this.ChkGame28.UseVisualStyleBackColor = true;
            this.ChkGame28.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame27
            // 
            this.ChkGame27.Location = new Point(91, 88);
            this.ChkGame27.Name = "ChkGame27";
            this.ChkGame27.Size = new Size(40, 17);
            this.ChkGame27.TabIndex = 26;
            this.ChkGame27.Tag = "26";
            this.ChkGame27.Text = "27";
            this.ChkGame27.UseVisualStyleBackColor = true;
            this.ChkGame27.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame26
            // 
            this.ChkGame26.Location = new Point(48, 88);
            this.ChkGame26.Name = "ChkGame26";
            this.ChkGame26.Size = new Size(40, 17);
            this.ChkGame26.TabIndex = 25;
            this.ChkGame26.Tag = "25";
            this.ChkGame26.Text = "26";
            this.ChkGame26.UseVisualStyleBackColor = true;
            this.ChkGame26.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame25
            // 
            this.ChkGame25.Location = new Point(6, 88);
            this.ChkGame25.Name = "ChkGame25";
            this.ChkGame25.Size = new Size(40, 17);
            this.ChkGame25.TabIndex = 24;
            this.ChkGame25.Tag = "24";
            this.ChkGame25.Text = "25";
            this.ChkGame25.UseVisualStyleBackColor = true;
            this.ChkGame25.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame24
            // 
            this.ChkGame24.Location = new Point(303, 65);
            this.ChkGame24.Name = "ChkGame24";
            this.ChkGame24.Size = new Size(40, 17);
            this.ChkGame24.TabIndex = 23;
            this.ChkGame24.Tag = "23";
            this.ChkGame24.Text = "24";
            this.ChkGame24.UseVisualStyleBackColor = true;
            this.ChkGame24.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame23
            // 
            this.ChkGame23.Location = new Point(261, 65);
            this.ChkGame23.Name = "ChkGame23";
            this.ChkGame23.Size = new Size(40, 17);
            this.ChkGame23.TabIndex = 22;
            this.ChkGame23.Tag = "22";
            this.ChkGame23.Text = "23";
            this.ChkGame23.UseVisualStyleBackColor = true;
            this.ChkGame23.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame22
            // 
            this.ChkGame22.Location = new Point(218, 65);
            this.ChkGame22.Name = "ChkGame22";
            this.ChkGame22.Size = new Size(40, 17);
            this.ChkGame22.TabIndex = 21;
            this.ChkGame22.Tag = "21";
            this.ChkGame22.Text = "22";
            this.ChkGame22.UseVisualStyleBackColor = true;
            this.ChkGame22.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame21
            // 
            this.ChkGame21.Location = new Point(176, 65);
            this.ChkGame21.Name = "ChkGame21";
            this.ChkGame21.Size = new Size(40, 17);
            this.ChkGame21.TabIndex = 20;
            this.ChkGame21.Tag = "20";
            this.ChkGame21.Text = "21";
            this.ChkGame21.UseVisualStyleBackColor = true;
            this.ChkGame21.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame20
            // 
            this.ChkGame20.Location = new Point(133, 65);
            this.ChkGame20.Name = "ChkGame20";
            this.ChkGame20.Size = new Size(40, 17);
            this.ChkGame20.TabIndex = 19;
            this.ChkGame20.Tag = "19";
            this.ChkGame20.Text = "20";
            this.ChkGame20.UseVisualStyleBackColor = true;
            this.ChkGame20.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame19
            // 
            this.ChkGame19.Location = new Point(91, 65);
            this.ChkGame19.Name = "ChkGame19";
            this.ChkGame19.Size = new Size(40, 17);
            this.ChkGame19.TabIndex = 18;
            this.ChkGame19.Tag = "18";
            this.ChkGame19.Text = "19";
            this.ChkGame19.UseVisualStyleBackColor = true;
            this.ChkGame19.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame18
            // 
            this.ChkGame18.Location = new Point(48, 65);
            this.ChkGame18.Name = "ChkGame18";
            this.ChkGame18.Size = new Size(40, 17);
            this.ChkGame18.TabIndex = 17;
            this.ChkGame18.Tag = "17";
            this.ChkGame18.Text = "18";
            this.ChkGame18.UseVisualStyleBackColor = true;
            this.ChkGame18.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame17
            // 
            this.ChkGame17.Location = new Point(6, 65);
            this.ChkGame17.Name = "ChkGame17";
            this.ChkGame17.Size = new Size(40, 17);
            this.ChkGame17.TabIndex = 16;
            this.ChkGame17.Tag = "16";
            this.ChkGame17.Text = "17";
            this.ChkGame17.UseVisualStyleBackColor = true;
            this.ChkGame17.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame16
            // 
            this.ChkGame16.Location = new Point(303, 42);
            this.ChkGame16.Name = "ChkGame16";
            this.ChkGame16.Size = new Size(40, 17);
            this.ChkGame16.TabIndex = 15;
            this.ChkGame16.Tag = "15";
            this.ChkGame16.Text = "16";
            this.ChkGame16.UseVisualStyleBackColor = true;
            this.ChkGame16.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame15
            // 
            this.ChkGame15.Location = new Point(261, 42);
            this.ChkGame15.Name = "ChkGame15";
            this.ChkGame15.Size = new Size(40, 17);
            this.ChkGame15.TabIndex = 14;
            this.ChkGame15.Tag = "14";
            this.ChkGame15.Text = "15";
            this.ChkGame15.UseVisualStyleBackColor = true;
            this.ChkGame15.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame14
            // 
            this.ChkGame14.Location = new Point(218, 42);
            this.ChkGame14.Name = "ChkGame14";
            this.ChkGame14.Size = new Size(40, 17);
            this.ChkGame14.TabIndex = 13;
            this.ChkGame14.Tag = "13";
            this.ChkGame14.Text = "14";
            this.ChkGame14.UseVisualStyleBackColor = true;
            this.ChkGame14.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame13
            // 
            this.ChkGame13.Location = new Point(176, 42);
            this.ChkGame13.Name = "ChkGame13";
            this.ChkGame13.Size = new Size(40, 17);
            this.ChkGame13.TabIndex = 12;
            this.ChkGame13.Tag = "12";
            this.ChkGame13.Text = "13";
            this.ChkGame13.UseVisualStyleBackColor = true;
            this.ChkGame13.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame12
            // 
            this.ChkGame12.Location = new Point(133, 42);
            this.ChkGame12.Name = "ChkGame12";
            this.ChkGame12.Size = new Size(40, 17);
            this.ChkGame12.TabIndex = 11;
            this.ChkGame12.Tag = "11";
            this.ChkGame12.Text = "12";
            this.ChkGame12.UseVisualStyleBackColor = true;
            this.ChkGame12.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame11
            // 
            this.ChkGame11.Location = new Point(91, 42);
            this.ChkGame11.Name = "ChkGame11";
            this.ChkGame11.Size = new Size(40, 17);
            this.ChkGame11.TabIndex = 10;
            this.ChkGame11.Tag = "10";
            this.ChkGame11.Text = "11";
            this.ChkGame11.UseVisualStyleBackColor = true;
            this.ChkGame11.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame10
            // 
            this.ChkGame10.Location = new Point(48, 42);
            this.ChkGame10.Name = "ChkGame10";
            this.ChkGame10.Size = new Size(40, 17);
            this.ChkGame10.TabIndex = 9;
            this.ChkGame10.Tag = "9";
            this.ChkGame10.Text = "10";
            this.ChkGame10.UseVisualStyleBackColor = true;
            this.ChkGame10.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame9
            // 
            this.ChkGame9.Location = new Point(6, 42);
            this.ChkGame9.Name = "ChkGame9";
            this.ChkGame9.Size = new Size(40, 17);
            this.ChkGame9.TabIndex = 8;
            this.ChkGame9.Tag = "8";
            this.ChkGame9.Text = "9";
            this.ChkGame9.UseVisualStyleBackColor = true;
            this.ChkGame9.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame8
            // 
            this.ChkGame8.Location = new Point(303, 19);
            this.ChkGame8.Name = "ChkGame8";
            this.ChkGame8.Size = new Size(40, 17);
            this.ChkGame8.TabIndex = 7;
            this.ChkGame8.Tag = "7";
            this.ChkGame8.Text = "8";
            this.ChkGame8.UseVisualStyleBackColor = true;
            this.ChkGame8.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame7
            // 
            this.ChkGame7.Location = new Point(261, 19);
            this.ChkGame7.Name = "ChkGame7";
            this.ChkGame7.Size = new Size(40, 17);
            this.ChkGame7.TabIndex = 6;
            this.ChkGame7.Tag = "6";
            this.ChkGame7.Text = "7";
            this.ChkGame7.UseVisualStyleBackColor = true;
            this.ChkGame7.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame6
            // 
            this.ChkGame6.Location = new Point(218, 19);
            this.ChkGame6.Name = "ChkGame6";
            this.ChkGame6.Size = new Size(40, 17);
            this.ChkGame6.TabIndex = 5;
            this.ChkGame6.Tag = "5";
            this.ChkGame6.Text = "6";
            this.ChkGame6.UseVisualStyleBackColor = true;
            this.ChkGame6.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame5
            // 
            this.ChkGame5.Location = new Point(176, 19);
            this.ChkGame5.Name = "ChkGame5";
            this.ChkGame5.Size = new Size(40, 17);
            this.ChkGame5.TabIndex = 4;
            this.ChkGame5.Tag = "4";
            this.ChkGame5.Text = "5";
            this.ChkGame5.UseVisualStyleBackColor = true;
            this.ChkGame5.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame4
            // 
            this.ChkGame4.Location = new Point(133, 19);
            this.ChkGame4.Name = "ChkGame4";
            this.ChkGame4.Size = new Size(40, 17);
            this.ChkGame4.TabIndex = 3;
            this.ChkGame4.Tag = "3";
            this.ChkGame4.Text = "4";
            this.ChkGame4.UseVisualStyleBackColor = true;
            this.ChkGame4.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame3
            // 
            this.ChkGame3.Location = new Point(91, 19);
            this.ChkGame3.Name = "ChkGame3";
            this.ChkGame3.Size = new Size(40, 17);
            this.ChkGame3.TabIndex = 2;
            this.ChkGame3.Tag = "2";
            this.ChkGame3.Text = "3";
            this.ChkGame3.UseVisualStyleBackColor = true;
            this.ChkGame3.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame2
            // 
            this.ChkGame2.Location = new Point(48, 19);
            this.ChkGame2.Name = "ChkGame2";
            this.ChkGame2.Size = new Size(40, 17);
            this.ChkGame2.TabIndex = 1;
            this.ChkGame2.Tag = "1";
            this.ChkGame2.Text = "2";
            this.ChkGame2.UseVisualStyleBackColor = true;
            this.ChkGame2.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // ChkGame1
            // 
            this.ChkGame1.Location = new Point(6, 19);
            this.ChkGame1.Name = "ChkGame1";
            this.ChkGame1.Size = new Size(40, 17);
            this.ChkGame1.TabIndex = 0;
            this.ChkGame1.Tag = "0";
            this.ChkGame1.Text = "1";
            this.ChkGame1.UseVisualStyleBackColor = true;
            this.ChkGame1.CheckedChanged += new System.EventHandler(this.ChkGame1_CheckedChanged);
            // 
            // tabMedia
            // 
            this.tabMedia.Controls.Add(this.BtnClearMulti);
            this.tabMedia.Controls.Add(this.LblRequiresMM);
            this.tabMedia.Controls.Add(this.ChkRepeatMedia);
            this.tabMedia.Controls.Add(this.groupBox8);
            this.tabMedia.Location = new Point(4, 22);
            this.tabMedia.Name = "tabMedia";
            this.tabMedia.Size = new Size(412, 415);
            this.tabMedia.TabIndex = 3;
            this.tabMedia.Text = "Multimedia";
            this.tabMedia.UseVisualStyleBackColor = true;
            this.tabMedia.Resize += new System.EventHandler(this.tabMedia_Resize);
            // 
            // BtnClearMulti
            // 
            this.BtnClearMulti.Location = new Point(10, 384);
            this.BtnClearMulti.Name = "BtnClearMulti";
            this.BtnClearMulti.Size = new Size(99, 23);
            this.BtnClearMulti.TabIndex = 396;
            this.BtnClearMulti.Tag = "";
            this.BtnClearMulti.Text = "Clear Macro";
            this.BtnClearMulti.UseVisualStyleBackColor = true;
            this.BtnClearMulti.Click += new System.EventHandler(this.BtnClear_Click);
            // 
            // LblRequiresMM
            // 
            this.LblRequiresMM.AutoSize = true;
            this.LblRequiresMM.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.LblRequiresMM.Location = new Point(283, 1);
            this.LblRequiresMM.Name = "LblRequiresMM";
            this.LblRequiresMM.Size = new Size(126, 12);
            this.LblRequiresMM.TabIndex = 395;
            this.LblRequiresMM.Text = "Requires multimedia endpoint";
            // 
            // ChkRepeatMedia
            // 
            this.ChkRepeatMedia.AutoSize = true;
            this.ChkRepeatMedia.Enabled = false;
            this.ChkRepeatMedia.Location = new Point(15, 318);
            this.ChkRepeatMedia.Name = "ChkRepeatMedia";
            this.ChkRepeatMedia.Size = new Size(82, 17);
            this.ChkRepeatMedia.TabIndex = 21;
            this.ChkRepeatMedia.Text = "Repeat Key";
            this.ChkRepeatMedia.UseVisualStyleBackColor = true;
            this.ChkRepeatMedia.CheckedChanged += new System.EventHandler(this.ChkRepeatMedia_CheckedChanged);
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.ChkMulti25);
            this.groupBox8.Controls.Add(this.label15);
            this.groupBox8.Controls.Add(this.txtCustomMedia);
            this.groupBox8.Controls.Add(this.ChkMulti24);
            this.groupBox8.Controls.Add(this.ChkMulti23);
            this.groupBox8.Controls.Add(this.ChkMulti22);
            this.groupBox8.Controls.Add(this.ChkMulti21);
            this.groupBox8.Controls.Add(this.ChkMulti20);
            this.groupBox8.Controls.Add(this.ChkMulti19);
            this.groupBox8.Controls.Add(this.ChkMulti18);
            this.groupBox8.Controls.Add(this.ChkMulti17);
            this.groupBox8.Controls.Add(this.ChkMulti16);
            this.groupBox8.Controls.Add(this.ChkMulti15);
            this.groupBox8.Controls.Add(this.ChkMulti14);
            this.groupBox8.Controls.Add(this.ChkMulti13);
            this.groupBox8.Controls.Add(this.ChkMulti12);
            this.groupBox8.Controls.Add(this.ChkMulti11);
            this.groupBox8.Controls.Add(this.ChkMulti10);
            this.groupBox8.Controls.Add(this.ChkMulti9);
            this.groupBox8.Controls.Add(this.ChkMulti8);
            this.groupBox8.Controls.Add(this.ChkMulti7);
            this.groupBox8.Controls.Add(this.ChkMulti6);
            this.groupBox8.Controls.Add(this.ChkMulti3);
            this.groupBox8.Controls.Add(this.ChkMulti2);
            this.groupBox8.Controls.Add(this.ChkMulti5);
            this.groupBox8.Controls.Add(this.ChkMulti1);
            this.groupBox8.Controls.Add(this.ChkMulti4);
            this.groupBox8.Location = new Point(9, 15);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new Size(340, 297);
            this.groupBox8.TabIndex = 73;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Multimedia";
            // 
            // ChkMulti25
            // 
            this.ChkMulti25.AutoSize = true;
            this.ChkMulti25.Location = new Point(130, 111);
            this.ChkMulti25.Name = "ChkMulti25";
            this.ChkMulti25.Size = new Size(73, 17);
            this.ChkMulti25.TabIndex = 31;
            this.ChkMulti25.Tag = "24";
            this.ChkMulti25.Text = "Calculator";
            this.ChkMulti25.UseVisualStyleBackColor = true;
            this.ChkMulti25.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // label15
            // 
            this.label15.Location = new Point(241, 267);
            this.label15.Name = "label15";
            this.label15.Size = new Size(108, 32);
            this.label15.TabIndex = 30;
            this.label15.Text = "4 digit hex code, ex. 00CD for Play/Pause";
            this.label15.Visible = false;
            // 
            // txtCustomMedia
            // 
            this.txtCustomMedia.Location = new Point(293, 246);
            this.txtCustomMedia.Name = "txtCustomMedia";
            this.txtCustomMedia.Size = new Size(50, 20);
            this.txtCustomMedia.TabIndex = 29;
            this.txtCustomMedia.Visible = false;
            // 
            // ChkMulti24
            // 
            this.ChkMulti24.AutoSize = true;
            this.ChkMulti24.Location = new Point(282, 223);
            this.ChkMulti24.Name = "ChkMulti24";
            this.ChkMulti24.Size = new Size(61, 17);
            this.ChkMulti24.TabIndex = 28;
            this.ChkMulti24.Tag = "23";
            this.ChkMulti24.Text = "Custom";
            this.ChkMulti24.UseVisualStyleBackColor = true;
            this.ChkMulti24.Visible = false;
            this.ChkMulti24.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti23
            // 
            this.ChkMulti23.AutoSize = true;
            this.ChkMulti23.Location = new Point(130, 272);
            this.ChkMulti23.Name = "ChkMulti23";
            this.ChkMulti23.Size = new Size(55, 17);
            this.ChkMulti23.TabIndex = 27;
            this.ChkMulti23.Tag = "22";
            this.ChkMulti23.Text = "Wake";
            this.ChkMulti23.UseVisualStyleBackColor = true;
            this.ChkMulti23.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti22
            // 
            this.ChkMulti22.AutoSize = true;
            this.ChkMulti22.Location = new Point(130, 249);
            this.ChkMulti22.Name = "ChkMulti22";
            this.ChkMulti22.Size = new Size(53, 17);
            this.ChkMulti22.TabIndex = 26;
            this.ChkMulti22.Tag = "21";
            this.ChkMulti22.Text = "Sleep";
            this.ChkMulti22.UseVisualStyleBackColor = true;
            this.ChkMulti22.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti21
            // 
            this.ChkMulti21.AutoSize = true;
            this.ChkMulti21.Location = new Point(130, 226);
            this.ChkMulti21.Name = "ChkMulti21";
            this.ChkMulti21.Size = new Size(92, 17);
            this.ChkMulti21.TabIndex = 25;
            this.ChkMulti21.Tag = "20";
            this.ChkMulti21.Text = "Menu Escape";
            this.ChkMulti21.UseVisualStyleBackColor = true;
            this.ChkMulti21.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti20
            // 
            this.ChkMulti20.AutoSize = true;
            this.ChkMulti20.Location = new Point(130, 203);
            this.ChkMulti20.Name = "ChkMulti20";
            this.ChkMulti20.Size = new Size(81, 17);
            this.ChkMulti20.TabIndex = 24;
            this.ChkMulti20.Tag = "19";
            this.ChkMulti20.Text = "Menu Right";
            this.ChkMulti20.UseVisualStyleBackColor = true;
            this.ChkMulti20.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti19
            // 
            this.ChkMulti19.AutoSize = true;
            this.ChkMulti19.Location = new Point(130, 180);
            this.ChkMulti19.Name = "ChkMulti19";
            this.ChkMulti19.Size = new Size(74, 17);
            this.ChkMulti19.TabIndex = 23;
            this.ChkMulti19.Tag = "18";
            this.ChkMulti19.Text = "Menu Left";
            this.ChkMulti19.UseVisualStyleBackColor = true;
            this.ChkMulti19.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti18
            // 
            this.ChkMulti18.AutoSize = true;
            this.ChkMulti18.Location = new Point(130, 157);
            this.ChkMulti18.Name = "ChkMulti18";
            this.ChkMulti18.Size = new Size(84, 17);
            this.ChkMulti18.TabIndex = 22;
            this.ChkMulti18.Tag = "17";
            this.ChkMulti18.Text = "Menu Down";
            this.ChkMulti18.UseVisualStyleBackColor = true;
            this.ChkMulti18.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti17
            // 
            this.ChkMulti17.AutoSize = true;
            this.ChkMulti17.Location = new Point(130, 134);
            this.ChkMulti17.Name = "ChkMulti17";
            this.ChkMulti17.Size = new Size(70, 17);
            this.ChkMulti17.TabIndex = 21;
            this.ChkMulti17.Tag = "16";
            this.ChkMulti17.Text = "Menu Up";
            this.ChkMulti17.UseVisualStyleBackColor = true;
            this.ChkMulti17.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti16
            // 
            this.ChkMulti16.AutoSize = true;
            this.ChkMulti16.Location = new Point(130, 88);
            this.ChkMulti16.Name = "ChkMulti16";
            this.ChkMulti16.Size = new Size(68, 17);
            this.ChkMulti16.TabIndex = 20;
            this.ChkMulti16.Tag = "15";
            this.ChkMulti16.Text = "Calendar";
            this.ChkMulti16.UseVisualStyleBackColor = true;
            this.ChkMulti16.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti15
            // 
            this.ChkMulti15.AutoSize = true;
            this.ChkMulti15.Location = new Point(129, 65);
            this.ChkMulti15.Name = "ChkMulti15";
            this.ChkMulti15.Size = new Size(68, 17);
            this.ChkMulti15.TabIndex = 19;
            this.ChkMulti15.Tag = "14";
            this.ChkMulti15.Text = "Contacts";
            this.ChkMulti15.UseVisualStyleBackColor = true;
            this.ChkMulti15.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti14
            // 
            this.ChkMulti14.AutoSize = true;
            this.ChkMulti14.Location = new Point(129, 42);
            this.ChkMulti14.Name = "ChkMulti14";
            this.ChkMulti14.Size = new Size(51, 17);
            this.ChkMulti14.TabIndex = 18;
            this.ChkMulti14.Tag = "13";
            this.ChkMulti14.Text = "Email";
            this.ChkMulti14.UseVisualStyleBackColor = true;
            this.ChkMulti14.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti13
            // 
            this.ChkMulti13.AutoSize = true;
            this.ChkMulti13.Location = new Point(129, 19);
            this.ChkMulti13.Name = "ChkMulti13";
            this.ChkMulti13.Size = new Size(54, 17);
            this.ChkMulti13.TabIndex = 17;
            this.ChkMulti13.Tag = "12";
            this.ChkMulti13.Text = "Music";
            this.ChkMulti13.UseVisualStyleBackColor = true;
            this.ChkMulti13.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti12
            // 
            this.ChkMulti12.AutoSize = true;
            this.ChkMulti12.Location = new Point(6, 272);
            this.ChkMulti12.Name = "ChkMulti12";
            this.ChkMulti12.Size = new Size(60, 17);
            this.ChkMulti12.TabIndex = 16;
            this.ChkMulti12.Tag = "11";
            this.ChkMulti12.Text = "Search";
            this.ChkMulti12.UseVisualStyleBackColor = true;
            this.ChkMulti12.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti11
            // 
            this.ChkMulti11.AutoSize = true;
            this.ChkMulti11.Location = new Point(6, 249);
            this.ChkMulti11.Name = "ChkMulti11";
            this.ChkMulti11.Size = new Size(53, 17);
            this.ChkMulti11.TabIndex = 15;
            this.ChkMulti11.Tag = "10";
            this.ChkMulti11.Text = "Menu";
            this.ChkMulti11.UseVisualStyleBackColor = true;
            this.ChkMulti11.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti10
            // 
            this.ChkMulti10.AutoSize = true;
            this.ChkMulti10.Location = new Point(6, 226);
            this.ChkMulti10.Name = "ChkMulti10";
            this.ChkMulti10.Size = new Size(51, 17);
            this.ChkMulti10.TabIndex = 14;
            this.ChkMulti10.Tag = "9";
            this.ChkMulti10.Text = "Back";
            this.ChkMulti10.UseVisualStyleBackColor = true;
            this.ChkMulti10.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti9
            // 
            this.ChkMulti9.AutoSize = true;
            this.ChkMulti9.Location = new Point(6, 203);
            this.ChkMulti9.Name = "ChkMulti9";
            this.ChkMulti9.Size = new Size(54, 17);
            this.ChkMulti9.TabIndex = 13;
            this.ChkMulti9.Tag = "8";
            this.ChkMulti9.Text = "Home";
            this.ChkMulti9.UseVisualStyleBackColor = true;
            this.ChkMulti9.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti8
            // 
            this.ChkMulti8.AutoSize = true;
            this.ChkMulti8.Location = new Point(6, 180);
            this.ChkMulti8.Name = "ChkMulti8";
            this.ChkMulti8.Size = new Size(50, 17);
            this.ChkMulti8.TabIndex = 12;
            this.ChkMulti8.Tag = "7";
            this.ChkMulti8.Text = "Eject";
            this.ChkMulti8.UseVisualStyleBackColor = true;
            this.ChkMulti8.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti7
            // 
            this.ChkMulti7.AutoSize = true;
            this.ChkMulti7.Location = new Point(6, 157);
            this.ChkMulti7.Name = "ChkMulti7";
            this.ChkMulti7.Size = new Size(79, 17);
            this.ChkMulti7.TabIndex = 11;
            this.ChkMulti7.Tag = "6";
            this.ChkMulti7.Text = "Prev Track";
            this.ChkMulti7.UseVisualStyleBackColor = true;
            this.ChkMulti7.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti6
            // 
            this.ChkMulti6.AutoSize = true;
            this.ChkMulti6.Location = new Point(6, 134);
            this.ChkMulti6.Name = "ChkMulti6";
            this.ChkMulti6.Size = new Size(79, 17);
            this.ChkMulti6.TabIndex = 10;
            this.ChkMulti6.Tag = "5";
            this.ChkMulti6.Text = "Next Track";
            this.ChkMulti6.UseVisualStyleBackColor = true;
            this.ChkMulti6.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti3
            // 
            this.ChkMulti3.AutoSize = true;
            this.ChkMulti3.Location = new Point(6, 65);
            this.ChkMulti3.Name = "ChkMulti3";
            this.ChkMulti3.Size = new Size(58, 17);
            this.ChkMulti3.TabIndex = 9;
            this.ChkMulti3.Tag = "2";
            this.ChkMulti3.Text = "Vol Dn";
            this.ChkMulti3.UseVisualStyleBackColor = true;
            this.ChkMulti3.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti2
            // 
            this.ChkMulti2.AutoSize = true;
            this.ChkMulti2.Location = new Point(6, 42);
            this.ChkMulti2.Name = "ChkMulti2";
            this.ChkMulti2.Size = new Size(58, 17);
            this.ChkMulti2.TabIndex = 8;
            this.ChkMulti2.Tag = "1";
            this.ChkMulti2.Text = "Vol Up";
            this.ChkMulti2.UseVisualStyleBackColor = true;
            this.ChkMulti2.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti5
            // 
            this.ChkMulti5.AutoSize = true;
            this.ChkMulti5.Location = new Point(6, 111);
            this.ChkMulti5.Name = "ChkMulti5";
            this.ChkMulti5.Size = new Size(48, 17);
            this.ChkMulti5.TabIndex = 7;
            this.ChkMulti5.Tag = "4";
            this.ChkMulti5.Text = "Stop";
            this.ChkMulti5.UseVisualStyleBackColor = true;
            this.ChkMulti5.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti1
            // 
            this.ChkMulti1.AutoSize = true;
            this.ChkMulti1.Location = new Point(6, 19);
            this.ChkMulti1.Name = "ChkMulti1";
            this.ChkMulti1.Size = new Size(81, 17);
            this.ChkMulti1.TabIndex = 4;
            this.ChkMulti1.Tag = "0";
            this.ChkMulti1.Text = "Play/Pause";
            this.ChkMulti1.UseVisualStyleBackColor = true;
            this.ChkMulti1.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // ChkMulti4
            // 
            this.ChkMulti4.AutoSize = true;
            this.ChkMulti4.Location = new Point(6, 88);
            this.ChkMulti4.Name = "ChkMulti4";
            this.ChkMulti4.Size = new Size(50, 17);
            this.ChkMulti4.TabIndex = 3;
            this.ChkMulti4.Tag = "3";
            this.ChkMulti4.Text = "Mute";
            this.ChkMulti4.UseVisualStyleBackColor = true;
            this.ChkMulti4.CheckedChanged += new System.EventHandler(this.ChkMulti1_CheckedChanged);
            // 
            // tabLayer
            // 
            this.tabLayer.Controls.Add(this.groupBox18);
            this.tabLayer.Controls.Add(this.label17);
            this.tabLayer.Controls.Add(this.label7);
            this.tabLayer.Controls.Add(this.label5);
            this.tabLayer.Controls.Add(this.TxtSuperRaw);
            this.tabLayer.Controls.Add(this.groupBox11);
            this.tabLayer.Controls.Add(this.BtnClearOther);
            this.tabLayer.Controls.Add(this.groupBox9);
            this.tabLayer.Location = new Point(4, 22);
            this.tabLayer.Name = "tabLayer";
            this.tabLayer.Size = new Size(412, 415);
            this.tabLayer.TabIndex = 4;
            this.tabLayer.Text = "Layer/Blocker";
            this.tabLayer.UseVisualStyleBackColor = true;
            // 
            // groupBox18
            // 
            this.groupBox18.Controls.Add(this.ChkBlocker);
            this.groupBox18.Location = new Point(10, 196);
            this.groupBox18.Name = "groupBox18";
            this.groupBox18.Size = new Size(339, 46);
            this.groupBox18.TabIndex = 399;
            this.groupBox18.TabStop = false;
            this.groupBox18.Text = "Blocker";
            // 
            // ChkBlocker
            // 
            this.ChkBlocker.AutoSize = true;
            this.ChkBlocker.Location = new Point(6, 18);
            this.ChkBlocker.Name = "ChkBlocker";
            this.ChkBlocker.Size = new Size(62, 17);
            this.ChkBlocker.TabIndex = 2;
            this.ChkBlocker.Tag = "10";
            this.ChkBlocker.Text = "Blocker";
            this.ChkBlocker.UseVisualStyleBackColor = true;
            this.ChkBlocker.CheckedChanged += new System.EventHandler(this.ChkOtherToggle_Click);
            // 
            // label17
            // 
            this.label17.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label17.Location = new Point(8, 141);
            this.label17.Name = "label17";
            this.label17.Size = new Size(342, 24);
            this.label17.TabIndex = 398;
            this.label17.Text = "Layer Shift: A layer shift will enable access to the second layer when held down. When released it will enable the first layer again.";
            // 
            // label7
            // 
            this.label7.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new Point(8, 106);
            this.label7.Name = "label7";
            this.label7.Size = new Size(342, 24);
            this.label7.TabIndex = 397;
            this.label7.Text = "Layer Toggle: A layer toggle turns on the second layer when pushed once. When pushed again, it will enable the first layer again.";
            // 
            // label5
            // 
            this.label5.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new Point(7, 0);
            this.label5.Name = "label5";
            this.label5.Size = new Size(342, 24);
            this.label5.TabIndex = 396;
            this.label5.Text = "In order to access the layers feature, one button must be dedicated as a layer shift or toggle to switch between the layers.";
            // 
            // TxtSuperRaw
            // 
            this.TxtSuperRaw.Location = new Point(36, 296);
            this.TxtSuperRaw.Name = "TxtSuperRaw";
            this.TxtSuperRaw.Size = new Size(308, 20);
            this.TxtSuperRaw.TabIndex = 391;
            this.TxtSuperRaw.Visible = false;
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.TxtCustom);
            this.groupBox11.Controls.Add(this.ChkOtherCustom);
            this.groupBox11.Location = new Point(9, 322);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new Size(340, 46);
            this.groupBox11.TabIndex = 2;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "Custom - Advanced Users Only";
            this.groupBox11.Visible = false;
            // 
            // TxtCustom
            // 
            this.TxtCustom.Enabled = false;
            this.TxtCustom.Location = new Point(27, 16);
            this.TxtCustom.Name = "TxtCustom";
            this.TxtCustom.Size = new Size(308, 20);
            this.TxtCustom.TabIndex = 1;
            this.TxtCustom.TextChanged += new System.EventHandler(this.TxtCustom_TextChanged);
            // 
            // ChkOtherCustom
            // 
            this.ChkOtherCustom.AutoSize = true;
            this.ChkOtherCustom.Location = new Point(6, 19);
            this.ChkOtherCustom.Name = "ChkOtherCustom";
            this.ChkOtherCustom.Size = new Size(15, 14);
            this.ChkOtherCustom.TabIndex = 0;
            this.ChkOtherCustom.Tag = "9";
            this.ChkOtherCustom.UseVisualStyleBackColor = true;
            this.ChkOtherCustom.CheckedChanged += new System.EventHandler(this.ChkOtherCustom_CheckedChanged);
            // 
            // BtnClearOther
            // 
            this.BtnClearOther.Location = new Point(10, 384);
            this.BtnClearOther.Name = "BtnClearOther";
            this.BtnClearOther.Size = new Size(99, 23);
            this.BtnClearOther.TabIndex = 390;
            this.BtnClearOther.Tag = "";
            this.BtnClearOther.Text = "Clear Macro";
            this.BtnClearOther.UseVisualStyleBackColor = true;
            this.BtnClearOther.Click += new System.EventHandler(this.BtnClear_Click);
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.ChkOtherLayerSBack);
            this.groupBox9.Controls.Add(this.ChkOtherLayerTBack);
            this.groupBox9.Controls.Add(this.ChkOtherMomentary);
            this.groupBox9.Controls.Add(this.ChkOtherToggle);
            this.groupBox9.Location = new Point(9, 28);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new Size(340, 67);
            this.groupBox9.TabIndex = 0;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Layer Control";
            // 
            // ChkOtherLayerSBack
            // 
            this.ChkOtherLayerSBack.AutoSize = true;
            this.ChkOtherLayerSBack.Location = new Point(136, 42);
            this.ChkOtherLayerSBack.Name = "ChkOtherLayerSBack";
            this.ChkOtherLayerSBack.Size = new Size(134, 17);
            this.ChkOtherLayerSBack.TabIndex = 3;
            this.ChkOtherLayerSBack.Tag = "12";
            this.ChkOtherLayerSBack.Text = "Layer Shift w Backlight";
            this.toolTip1.SetToolTip(this.ChkOtherLayerSBack, "Change to layer 2 on press, return to layer 1 on next press");
            this.ChkOtherLayerSBack.UseVisualStyleBackColor = true;
            this.ChkOtherLayerSBack.Click += new System.EventHandler(this.ChkOtherToggle_Click);
            // 
            // ChkOtherLayerTBack
            // 
            this.ChkOtherLayerTBack.AutoSize = true;
            this.ChkOtherLayerTBack.Location = new Point(136, 19);
            this.ChkOtherLayerTBack.Name = "ChkOtherLayerTBack";
            this.ChkOtherLayerTBack.Size = new Size(146, 17);
            this.ChkOtherLayerTBack.TabIndex = 2;
            this.ChkOtherLayerTBack.Tag = "11";
            this.ChkOtherLayerTBack.Text = "Layer Toggle w Backlight";
            this.toolTip1.SetToolTip(this.ChkOtherLayerTBack, "Change to layer 2 on press, return to layer 1 on next press");
            this.ChkOtherLayerTBack.UseVisualStyleBackColor = true;
            this.ChkOtherLayerTBack.Click += new System.EventHandler(this.ChkOtherToggle_Click);
            // 
            // ChkOtherMomentary
            // 
            this.ChkOtherMomentary.AutoSize = true;
            this.ChkOtherMomentary.Location = new Point(6, 42);
            this.ChkOtherMomentary.Name = "ChkOtherMomentary";
            this.ChkOtherMomentary.Size = new Size(76, 17);
            this.ChkOtherMomentary.TabIndex = 1;
            this.ChkOtherMomentary.Tag = "1";
            this.ChkOtherMomentary.Text = "Layer Shift";
            this.toolTip1.SetToolTip(this.ChkOtherMomentary, "Change to layer 2 on press, return to layer 1 on release");
            this.ChkOtherMomentary.UseVisualStyleBackColor = true;
            this.ChkOtherMomentary.CheckedChanged += new System.EventHandler(this.ChkOtherToggle_Click);
            // 
            // ChkOtherToggle
            // 
            this.ChkOtherToggle.AutoSize = true;
            this.ChkOtherToggle.Location = new Point(6, 19);
            this.ChkOtherToggle.Name = "ChkOtherToggle";
            this.ChkOtherToggle.Size = new Size(88, 17);
            this.ChkOtherToggle.TabIndex = 0;
            this.ChkOtherToggle.Tag = "0";
            this.ChkOtherToggle.Text = "Layer Toggle";
            this.toolTip1.SetToolTip(this.ChkOtherToggle, "Change to layer 2 on press, return to layer 1 on next press");
            this.ChkOtherToggle.UseVisualStyleBackColor = true;
            this.ChkOtherToggle.Click += new System.EventHandler(this.ChkOtherToggle_Click);
            // 
            // tabBacklights
            // 
            this.tabBacklights.Controls.Add(this.BtnBacklighting);
            this.tabBacklights.Controls.Add(this.label33);
            this.tabBacklights.Controls.Add(this.BtnClearBack);
            this.tabBacklights.Controls.Add(this.groupBox10);
            this.tabBacklights.Location = new Point(4, 22);
            this.tabBacklights.Name = "tabBacklights";
            this.tabBacklights.Size = new Size(412, 415);
            this.tabBacklights.TabIndex = 7;
            this.tabBacklights.Text = "Backlights";
            this.tabBacklights.UseVisualStyleBackColor = true;
            // 
            // BtnBacklighting
            // 
            this.BtnBacklighting.Location = new Point(10, 224);
            this.BtnBacklighting.Name = "BtnBacklighting";
            this.BtnBacklighting.Size = new Size(99, 23);
            this.BtnBacklighting.TabIndex = 398;
            this.BtnBacklighting.Tag = "";
            this.BtnBacklighting.Text = "Backlighting";
            this.BtnBacklighting.UseVisualStyleBackColor = true;
            this.BtnBacklighting.Click += new System.EventHandler(this.backlightingToolStripMenuItem_Click);
            // 
            // label33
            // 
            this.label33.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label33.Location = new Point(7, 0);
            this.label33.Name = "label33";
            this.label33.Size = new Size(342, 41);
            this.label33.TabIndex = 397;
            this.label33.Text = "If backlighting available these macros allow for control of the backlighting with a button.  To setup up the default backlighting on device bootup click Backlighting below or on the menu.";
            // 
            // BtnClearBack
            // 
            this.BtnClearBack.Location = new Point(10, 384);
            this.BtnClearBack.Name = "BtnClearBack";
            this.BtnClearBack.Size = new Size(99, 23);
            this.BtnClearBack.TabIndex = 391;
            this.BtnClearBack.Tag = "";
            this.BtnClearBack.Text = "Clear Macro";
            this.BtnClearBack.UseVisualStyleBackColor = true;
            this.BtnClearBack.Click += new System.EventHandler(this.BtnClear_Click);
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.ChkOtherB2Int);
            this.groupBox10.Controls.Add(this.ChkOtherB1Int);
            this.groupBox10.Controls.Add(this.ChkOtherBLToggle);
            this.groupBox10.Controls.Add(this.ChkOtherB2Off);
            this.groupBox10.Controls.Add(this.ChkOtherB2On);
            this.groupBox10.Controls.Add(this.ChkOtherB1Off);
            this.groupBox10.Controls.Add(this.ChkOtherB1On);
            this.groupBox10.Location = new Point(9, 40);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new Size(340, 178);
            this.groupBox10.TabIndex = 2;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Backlight Control from Buttons";
            // 
            // ChkOtherB2Int
            // 
            this.ChkOtherB2Int.AutoSize = true;
            this.ChkOtherB2Int.Location = new Point(6, 157);
            this.ChkOtherB2Int.Name = "ChkOtherB2Int";
            this.ChkOtherB2Int.Size = new Size(216, 17);
            this.ChkOtherB2Int.TabIndex = 6;
            this.ChkOtherB2Int.Tag = "8";
            this.ChkOtherB2Int.Text = "Bank 2 Intensity Increment (if supported)";
            this.ChkOtherB2Int.UseVisualStyleBackColor = true;
            this.ChkOtherB2Int.Visible = false;
            this.ChkOtherB2Int.CheckedChanged += new System.EventHandler(this.ChkOtherBLToggle_CheckedChanged);
            // 
            // ChkOtherB1Int
            // 
            this.ChkOtherB1Int.AutoSize = true;
            this.ChkOtherB1Int.Location = new Point(6, 134);
            this.ChkOtherB1Int.Name = "ChkOtherB1Int";
            this.ChkOtherB1Int.Size = new Size(216, 17);
            this.ChkOtherB1Int.TabIndex = 5;
            this.ChkOtherB1Int.Tag = "7";
            this.ChkOtherB1Int.Text = "Bank 1 Intensity Increment (if supported)";
            this.ChkOtherB1Int.UseVisualStyleBackColor = true;
            this.ChkOtherB1Int.Visible = false;
            this.ChkOtherB1Int.CheckedChanged += new System.EventHandler(this.ChkOtherBLToggle_CheckedChanged);
            // 
            // ChkOtherBLToggle
            // 
            this.ChkOtherBLToggle.AutoSize = true;
            this.ChkOtherBLToggle.Location = new Point(6, 19);
            this.ChkOtherBLToggle.Name = "ChkOtherBLToggle";
            this.ChkOtherBLToggle.Size = new Size(106, 17);
            this.ChkOtherBLToggle.TabIndex = 4;
            this.ChkOtherBLToggle.Tag = "2";
            this.ChkOtherBLToggle.Text = "Backlight Toggle";
            this.ChkOtherBLToggle.UseVisualStyleBackColor = true;
            this.ChkOtherBLToggle.CheckedChanged += new System.EventHandler(this.ChkOtherBLToggle_CheckedChanged);
            // 
            // ChkOtherB2Off
            // 
            this.ChkOtherB2Off.AutoSize = true;
            this.ChkOtherB2Off.Location = new Point(6, 111);
            this.ChkOtherB2Off.Name = "ChkOtherB2Off";
            this.ChkOtherB2Off.Size = new Size(91, 17);
            this.ChkOtherB2Off.TabIndex = 3;
            this.ChkOtherB2Off.Tag = "6";
            this.ChkOtherB2Off.Text = "All Bank 2 Off";
            this.ChkOtherB2Off.UseVisualStyleBackColor = true;
            this.ChkOtherB2Off.CheckedChanged += new System.EventHandler(this.ChkOtherBLToggle_CheckedChanged);
            // 
            // ChkOtherB2On
            // 
            this.ChkOtherB2On.AutoSize = true;
            this.ChkOtherB2On.Location = new Point(6, 88);
            this.ChkOtherB2On.Name = "ChkOtherB2On";
            this.ChkOtherB2On.Size = new Size(91, 17);
            this.ChkOtherB2On.TabIndex = 2;
            this.ChkOtherB2On.Tag = "5";
            this.ChkOtherB2On.Text = "All Bank 2 On";
            this.ChkOtherB2On.UseVisualStyleBackColor = true;
            this.ChkOtherB2On.CheckedChanged += new System.EventHandler(this.ChkOtherBLToggle_CheckedChanged);
            // 
            // ChkOtherB1Off
            // 
            this.ChkOtherB1Off.AutoSize = true;
            this.ChkOtherB1Off.Location = new Point(6, 65);
            this.ChkOtherB1Off.Name = "ChkOtherB1Off";
            this.ChkOtherB1Off.Size = new Size(91, 17);
            this.ChkOtherB1Off.TabIndex = 1;
            this.ChkOtherB1Off.Tag = "4";
            this.ChkOtherB1Off.Text = "All Bank 1 Off";
            this.ChkOtherB1Off.UseVisualStyleBackColor = true;
            this.ChkOtherB1Off.CheckedChanged += new System.EventHandler(this.ChkOtherBLToggle_CheckedChanged);
            // 
            // ChkOtherB1On
            // 
            this.ChkOtherB1On.AutoSize = true;
            this.ChkOtherB1On.Location = new Point(6, 42);
            this.ChkOtherB1On.Name = "ChkOtherB1On";
            this.ChkOtherB1On.Size = new Size(91, 17);
            this.ChkOtherB1On.TabIndex = 0;
            this.ChkOtherB1On.Tag = "3";
            this.ChkOtherB1On.Text = "All Bank 1 On";
            this.ChkOtherB1On.UseVisualStyleBackColor = true;
            this.ChkOtherB1On.CheckedChanged += new System.EventHandler(this.ChkOtherBLToggle_CheckedChanged);
            // 
            // tabRS232
            // 
            this.tabRS232.Controls.Add(this.BtnClearRS232);
            this.tabRS232.Controls.Add(this.RBRS232Release);
            this.tabRS232.Controls.Add(this.RBRS232Press);
            this.tabRS232.Controls.Add(this.ChkNLCR);
            this.tabRS232.Controls.Add(this.groupBox17);
            this.tabRS232.Controls.Add(this.label31);
            this.tabRS232.Controls.Add(this.label30);
            this.tabRS232.Controls.Add(this.groupBox16);
            this.tabRS232.Controls.Add(this.groupBox15);
            this.tabRS232.Controls.Add(this.BtnRS232Test);
            this.tabRS232.Location = new Point(4, 22);
            this.tabRS232.Name = "tabRS232";
            this.tabRS232.Padding = new Padding(3);
            this.tabRS232.Size = new Size(412, 415);
            this.tabRS232.TabIndex = 6;
            this.tabRS232.Text = "RS232";
            this.tabRS232.UseVisualStyleBackColor = true;
            // 
            // BtnClearRS232
            // 
            this.BtnClearRS232.Location = new Point(10, 384);
            this.BtnClearRS232.Name = "BtnClearRS232";
            this.BtnClearRS232.Size = new Size(99, 23);
            this.BtnClearRS232.TabIndex = 391;
            this.BtnClearRS232.Tag = "";
            this.BtnClearRS232.Text = "Clear Macro";
            this.BtnClearRS232.UseVisualStyleBackColor = true;
            this.BtnClearRS232.Click += new System.EventHandler(this.BtnClear_Click);
            // 
            // RBRS232Release
            // 
            this.RBRS232Release.AutoSize = true;
            this.RBRS232Release.Location = new Point(109, 6);
            this.RBRS232Release.Name = "RBRS232Release";
            this.RBRS232Release.Size = new Size(98, 17);
            this.RBRS232Release.TabIndex = 12;
            this.RBRS232Release.Text = "Button Release";
            this.RBRS232Release.UseVisualStyleBackColor = true;
            this.RBRS232Release.CheckedChanged += new System.EventHandler(this.RBRS232Release_CheckedChanged);
            // 
            // RBRS232Press
            // 
            this.RBRS232Press.AutoSize = true;
            this.RBRS232Press.Checked = true;
            this.RBRS232Press.Location = new Point(12, 6);
            this.RBRS232Press.Name = "RBRS232Press";
            this.RBRS232Press.Size = new Size(85, 17);
            this.RBRS232Press.TabIndex = 11;
            this.RBRS232Press.TabStop = true;
            this.RBRS232Press.Text = "Button Press";
            this.RBRS232Press.UseVisualStyleBackColor = true;
            this.RBRS232Press.CheckedChanged += new System.EventHandler(this.RBRS232Press_CheckedChanged);
            // 
            // ChkNLCR
            // 
            this.ChkNLCR.AutoSize = true;
            this.ChkNLCR.Checked = true;
            this.ChkNLCR.CheckState = CheckState.Checked;
            this.ChkNLCR.Location = new Point(9, 190);
            this.ChkNLCR.Name = "ChkNLCR";
            this.ChkNLCR.Size = new Size(180, 17);
            this.ChkNLCR.TabIndex = 10;
            this.ChkNLCR.Text = "Add line feed and carriage return";
            this.ChkNLCR.UseVisualStyleBackColor = true;
            this.ChkNLCR.CheckedChanged += new System.EventHandler(this.ChkNLCR_CheckedChanged);
            // 
            // groupBox17
            // 
            this.groupBox17.Controls.Add(this.label32);
            this.groupBox17.Controls.Add(this.txtRS232Bytes);
            this.groupBox17.Location = new Point(9, 114);
            this.groupBox17.Name = "groupBox17";
            this.groupBox17.Size = new Size(340, 67);
            this.groupBox17.TabIndex = 9;
            this.groupBox17.TabStop = false;
            this.groupBox17.Text = "Numeric Entry";
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new Point(7, 22);
            this.label32.Name = "label32";
            this.label32.Size = new Size(281, 13);
            this.label32.TabIndex = 5;
            this.label32.Text = "Enter desired serial commands in 2 digit hexidecimal bytes.";
            // 
            // txtRS232Bytes
            // 
            this.txtRS232Bytes.Location = new Point(6, 42);
            this.txtRS232Bytes.MaxLength = 89;
            this.txtRS232Bytes.Name = "txtRS232Bytes";
            this.txtRS232Bytes.Size = new Size(328, 20);
            this.txtRS232Bytes.TabIndex = 4;
            this.txtRS232Bytes.TextChanged += new System.EventHandler(this.txtRS232Bytes_TextChanged);
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new Point(12, 99);
            this.label31.Name = "label31";
            this.label31.Size = new Size(16, 13);
            this.label31.TabIndex = 8;
            this.label31.Text = "or";
            // 
            // label30
            // 
            this.label30.Location = new Point(15, 240);
            this.label30.Name = "label30";
            this.label30.Size = new Size(327, 29);
            this.label30.TabIndex = 7;
            this.label30.Text = "If Test fails make sure the IAB-RS232 Serial Settings match that of the connected serial device.";
            // 
            // groupBox16
            // 
            this.groupBox16.Controls.Add(this.label28);
            this.groupBox16.Controls.Add(this.label29);
            this.groupBox16.Controls.Add(this.LblParity);
            this.groupBox16.Controls.Add(this.CboParity);
            this.groupBox16.Controls.Add(this.BtnParity);
            this.groupBox16.Controls.Add(this.LblBaudRate);
            this.groupBox16.Controls.Add(this.CboBaud);
            this.groupBox16.Controls.Add(this.BtnBaud);
            this.groupBox16.Location = new Point(9, 275);
            this.groupBox16.Name = "groupBox16";
            this.groupBox16.Size = new Size(340, 106);
            this.groupBox16.TabIndex = 6;
            this.groupBox16.TabStop = false;
            this.groupBox16.Text = "IAB-RS232 Serial Settings";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new Point(6, 90);
            this.label28.Name = "label28";
            this.label28.Size = new Size(309, 13);
            this.label28.TabIndex = 278;
            this.label28.Text = "Other Settings: Data Bits = 8, Stop Bits = 1, Flow Control = None";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new Point(6, 71);
            this.label29.Name = "label29";
            this.label29.Size = new Size(189, 13);
            this.label29.TabIndex = 277;
            this.label29.Text = "Re-boot of device required if changed.";
            // 
            // LblParity
            // 
            this.LblParity.AutoSize = true;
            this.LblParity.Location = new Point(236, 50);
            this.LblParity.Name = "LblParity";
            this.LblParity.Size = new Size(68, 13);
            this.LblParity.TabIndex = 276;
            this.LblParity.Text = "current parity";
            this.LblParity.Visible = false;
            // 
            // CboParity
            // 
            this.CboParity.FormattingEnabled = true;
            this.CboParity.Items.AddRange(new object[] {
            "None",
            "Even",
            "Odd"});
            this.CboParity.Location = new Point(108, 45);
            this.CboParity.Name = "CboParity";
            this.CboParity.Size = new Size(121, 21);
            this.CboParity.TabIndex = 275;
            // 
            // BtnParity
            // 
            this.BtnParity.Location = new Point(6, 45);
            this.BtnParity.Name = "BtnParity";
            this.BtnParity.Size = new Size(92, 23);
            this.BtnParity.TabIndex = 274;
            this.BtnParity.Text = "Set Parity";
            this.BtnParity.UseVisualStyleBackColor = true;
            this.BtnParity.Click += new System.EventHandler(this.BtnParity_Click);
            // 
            // LblBaudRate
            // 
            this.LblBaudRate.AutoSize = true;
            this.LblBaudRate.Location = new Point(235, 20);
            this.LblBaudRate.Name = "LblBaudRate";
            this.LblBaudRate.Size = new Size(85, 13);
            this.LblBaudRate.TabIndex = 4;
            this.LblBaudRate.Text = "current baudrate";
            this.LblBaudRate.Visible = false;
            // 
            // CboBaud
            // 
            this.CboBaud.FormattingEnabled = true;
            this.CboBaud.Items.AddRange(new object[] {
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115400"});
            this.CboBaud.Location = new Point(108, 17);
            this.CboBaud.Name = "CboBaud";
            this.CboBaud.Size = new Size(121, 21);
            this.CboBaud.TabIndex = 273;
            // 
            // BtnBaud
            // 
            this.BtnBaud.Location = new Point(6, 17);
            this.BtnBaud.Name = "BtnBaud";
            this.BtnBaud.Size = new Size(92, 23);
            this.BtnBaud.TabIndex = 272;
            this.BtnBaud.Text = "Set Baud Rate";
            this.BtnBaud.UseVisualStyleBackColor = true;
            this.BtnBaud.Click += new System.EventHandler(this.BtnBaud_Click);
            // 
            // groupBox15
            // 
            this.groupBox15.Controls.Add(this.label27);
            this.groupBox15.Controls.Add(this.txtRS232Ascii);
            this.groupBox15.Location = new Point(9, 27);
            this.groupBox15.Name = "groupBox15";
            this.groupBox15.Size = new Size(340, 67);
        }
    }

}
