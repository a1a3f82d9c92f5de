/*
 * Builds the hex byte strings stored for a key's LCD macro and handles the LCD special-function
 * radio buttons. It also exchanges device-info and input/GPIO configuration reports with the
 * selected PIEHid32Net device. AddLCDMacro reads the keystroke macro in MyMacroTable[sc].macroj
 * and splits it into press and release halves. It then adds the LCD commands chosen by
 * LCDSpecialFunction and re-encodes the length header. AddLCDMacro and rdLCDNone_CheckedChanged
 * share the dontdo flag, which skips one radio event raised when code changes a button. The device
 * routines fill the shared wData buffer, and GetConfiguration fills gpioconfig and inputconfig,
 * which tsInput_Click edits and writes back.
 */
using System;
using System.Windows.Forms;
using System.Security;
using Microsoft.Win32;
using PIEHid32Net;
using System.Xml.Linq;

namespace TellaNor
{
	public partial class Form1 : System.Windows.Forms.Form, PIEDataHandler, PIEErrorHandler
	{
		/// <summary>
		/// Returns the hex string to store for key sc, shaped "TT RR press... release..." where TT
		/// and RR count the bytes in each half, or "FF HH LL RR ..." when the press count exceeds
		/// 254. It returns "-1" when a pause macro is too long and "" when both counts end up zero.
		/// </summary>
		private string AddLCDMacro(int sc)
		{
			// This "-1" only reaches the return when the case-1 length check bails out; every
			// other path overwrites it.
			string macro = "-1";
			string hextemp = MyMacroTable[sc].macroj;
			int total=0;
			int totalrelease=0;
			string pressmacro="";
			string releasemacro="";
			string separator;

			if((hextemp!="")&&(hextemp.Trim()!="00 00"))
			{
                // Extended header: the FF marker, then two bytes of press length (high, low), then
                // one byte of release length.
                if(String.Compare(hextemp.Substring(0,2).ToUpper(),"FF")==0)  //if this is an extra large regular macro, address 254+
                {
                    hextemp = hextemp.Remove(0, 2).Trim();
                    byte high = HexToBin(hextemp.Substring(0, 2));
                    hextemp = hextemp.Remove(0, 2).Trim();
                    byte low = HexToBin(hextemp.Substring(0, 2));
                    // For example "FF 01 2C 05" gives total = 1*256+44 = 300 and totalrelease = 5.
                    total = high * 256 + low;
                    hextemp = hextemp.Remove(0, 2).Trim();
                    totalrelease = HexToBin(hextemp.Substring(0, 2));
                    hextemp = hextemp.Remove(0, 2).Trim();
                    if (total > 0)
                    {
                        // Each byte takes three characters "XX " except the last, so total bytes
                        // span total*3-1 characters; for example total=2 spans "1E 1F", 5
                        // characters. Whatever follows the press bytes is the release half.
                        pressmacro = hextemp.Substring(0, (total * 3) - 1);
                        hextemp = hextemp.Remove(0, (total * 3) - 1);
                        releasemacro = hextemp.Trim();
                    }
                    else
                    {
                        pressmacro = "";
                        releasemacro = hextemp.Trim();
                    }
                }
                else  //regular size regular macro
                {
                    // Short header: one byte each for the press and release lengths.
                    total = HexToBin(hextemp.Substring(0, 2));
                    hextemp = hextemp.Remove(0, 2).Trim();
                    totalrelease = HexToBin(hextemp.Substring(0, 2));
                    hextemp = hextemp.Remove(0, 2).Trim();
                    if (total > 0)
                    {
                        pressmacro = hextemp.Substring(0, (total * 3) - 1);
                        hextemp = hextemp.Remove(0, (total * 3) - 1);
                        releasemacro = hextemp.Trim();
                    }
                    else
                    {
                        pressmacro = "";
                        releasemacro = hextemp.Trim();
                    }
                }
				// The special function chooses which LCD commands are added; a value with no case,
				// such as -1, leaves the keystroke macro as parsed.
				switch(MyMacroTable[sc].LCDSpecialFunction)
				{
				// Case 1 merges the whole keystroke macro into one sequence wrapped in F1 and FC
				// headers. It then goes into the release half after the line-2 text when line-2
				// release text exists, otherwise into the press half.
				case 1:
					string semacro = (pressmacro+" "+releasemacro).Trim();
					releasemacro = "";
					pressmacro = "";
					int combined = total + totalrelease;
					totalrelease=0;
					total=0;
					// The merged sequence may hold at most 33 bytes. On overflow the special
					// function falls back to -1 if no LCD text is set, or 0 otherwise. dontdo
					// makes the radio handler ignore the event raised by unchecking
					// rdLCDSaveToBuffer.
					if(combined>33)
					{
                        MessageBox.Show("Keystroke macro is too long. Please edit in Keystroke tab.",title,MessageBoxButtons.OK);
						if((MyMacroTable[sc].LCDline1press=="")&&(MyMacroTable[sc].LCDline1release=="")&&(MyMacroTable[sc].LCDline2release=="")&&(MyMacroTable[sc].LCDline2press==""))
							MyMacroTable[sc].LCDSpecialFunction=-1;
						else
							MyMacroTable[sc].LCDSpecialFunction=0;
						dontdo = true;
						rdLCDSaveToBuffer.Checked=false;
						return macro;
					}  
					// Each wrapper header counts the bytes after it: combined=3 gives "F1 03 a b
					// c", combined becomes 5, then "FC 05 F1 03 a b c" and combined becomes 7.
					semacro = "F1"+" "+BinToHex(((byte)combined))+" "+semacro;
					combined += 2;
                    semacro = "FC" + " " + BinToHex(((byte)combined)) + " " + semacro;
					combined += 2;

					string finishmacro = "";
					if(MyMacroTable[sc].LCDline2release!="")
					{
						// Each character of the LCD text is cast to a byte and written as two hex
						// digits.
						for(int c=0;c<MyMacroTable[sc].LCDline2release.Length;c++)
						{
							finishmacro += BinToHex(((byte)MyMacroTable[sc].LCDline2release[c]))+" ";
						}
						finishmacro = finishmacro.Trim();

                        // The F2 length counts the two 01 bytes plus the text, and the FC length
                        // adds the F2 header's two bytes. For 4 characters this gives "FC 08 F2 06
                        // 01 01 ...", and combined grows by 4+2+2 and then 2, a total of 10.
                        finishmacro = "F2"+" "+BinToHex(((byte)(MyMacroTable[sc].LCDline2release.Length+2)))+" 01 01 "+finishmacro;
						combined += (MyMacroTable[sc].LCDline2release.Length)+2+2;
						
                        finishmacro = "FC"+" "+BinToHex(((byte)(MyMacroTable[sc].LCDline2release.Length+2+2)))+" "+finishmacro;
						combined +=2;
						releasemacro = semacro+" "+finishmacro;
						totalrelease = combined;
						
						// Five fixed bytes are prefixed to the release half and counted in
						// totalrelease.
						releasemacro = "FC 03 D0 01 01 "+releasemacro.Trim();
						totalrelease += 5;

						if(MyMacroTable[sc].LCDline1press!="")
						{
							pressmacro = AddCEMacro(MyMacroTable[sc].LCDline1press,0);
							total +=21;
						}

		
						if(MyMacroTable[sc].LCDline1release!="")
						{
							releasemacro = releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1release,0).Trim();
							totalrelease +=21;
						}
						
						if(MyMacroTable[sc].LCDline2press!="")
						{
							finishmacro = "";
							for(int c=0;c<MyMacroTable[sc].LCDline2press.Length;c++)
							{
								finishmacro += BinToHex(((byte)MyMacroTable[sc].LCDline2press[c]))+" ";
							}
							finishmacro = finishmacro.Trim();
                            // Line-2 press text adds the 5 fixed bytes "FC 03 F1 01 AB", 2 for the
                            // FC header and 4 for the F2 header with 01 01. Hence the count grows
                            // by the text length plus 11.
                            finishmacro = "FC" + " " + BinToHex(3) + " F1 01 AB FC" + " " + BinToHex(((byte)(MyMacroTable[sc].LCDline2press.Length + 4))).Trim() + " F2" + " " + BinToHex(((byte)(MyMacroTable[sc].LCDline2press.Length + 2))).Trim() + " 01 01 " + finishmacro.Trim();
							pressmacro = (pressmacro.Trim()+" "+finishmacro.Trim()).Trim();
							total = total + MyMacroTable[sc].LCDline2press.Length+11;
						}

					}
					else  //nothing in line 2 release
					{
						if(MyMacroTable[sc].LCDline2press!="")
						{
							for(int c=0;c<MyMacroTable[sc].LCDline2press.Length;c++)
							{
								finishmacro += BinToHex((byte)(MyMacroTable[sc].LCDline2press[c]))+" ";
							}
							finishmacro = finishmacro.Trim();
                            // "FC <len+4> F2 <len+2> 01 01 text" is the text length plus 6 bytes,
                            // added to combined before total takes that value.
                            finishmacro = "FC" + " " + BinToHex(((byte)(MyMacroTable[sc].LCDline2press.Length + 4))) + " F2" + " " + BinToHex(((byte)(MyMacroTable[sc].LCDline2press.Length+2))) + " 01 01 " + finishmacro.Trim();
							combined = combined + MyMacroTable[sc].LCDline2press.Length+2+2+2;
							pressmacro = (semacro.Trim()+" "+finishmacro.Trim()).Trim();
							total = combined;
						}
						else
						{
							// Without any line-2 text a fixed 7-byte block is appended, matching
							// combined+5+2.
							finishmacro = "FC 05 F2 03 01 01 2A";
							combined = combined+5+2;
							pressmacro = (semacro.Trim()+" "+finishmacro.Trim()).Trim();
							total = combined;
						}

						if(MyMacroTable[sc].LCDline1press!="")
						{
							pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1press,0).Trim()).Trim();
							total+=21;
						}

						if(MyMacroTable[sc].LCDline1release!="")
						{
							releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1release,0).Trim()).Trim();
							totalrelease+=21;
						}
					}
					break;
				// Case 2 appends the 3-byte "FC 01 CF" to the press half, then the blocks for both
				// LCD lines.
				case 2:
					pressmacro = (pressmacro.Trim()+" FC 01 CF").Trim();
					total+=3;

					if(MyMacroTable[sc].LCDline1press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1press,0)).Trim();
						total+=21;
					}

					if(MyMacroTable[sc].LCDline1release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1release,0)).Trim();
						totalrelease+=21;
					}
				
					if(MyMacroTable[sc].LCDline2press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline2press,1)).Trim();
						total+=21;
					}
				
					if(MyMacroTable[sc].LCDline2release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline2release,1)).Trim();
						totalrelease+=21;
					}
					break;
				// Case 3 appends a 5-byte block and only line-1 text; any line-2 text is not
				// included.
				case 3:
					pressmacro = (pressmacro.Trim()+" FC 03 D0 01 01").Trim();
					total+=5;

					if(MyMacroTable[sc].LCDline1press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1press,0)).Trim();
						total+=21;
					}

					if(MyMacroTable[sc].LCDline1release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1release,0)).Trim();
						totalrelease+=21;
					}
					break;
				// Case 4 matches case 2 but with "FC 01 D1".
				case 4:
					pressmacro = (pressmacro.Trim()+" FC 01 D1").Trim();
					total+=3;

					if(MyMacroTable[sc].LCDline1press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1press,0)).Trim();
						total+=21;
					}

					if(MyMacroTable[sc].LCDline1release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1release,0)).Trim();
						totalrelease+=21;
					}
				

					if(MyMacroTable[sc].LCDline2press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline2press,1)).Trim();
						total+=21;
					}
				
					if(MyMacroTable[sc].LCDline2release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline2release,1)).Trim();
						totalrelease+=21;
					}
					break;
				// Case 0 adds only the LCD text blocks after the keystroke bytes.
				case 0:
					if(MyMacroTable[sc].LCDline1press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1press,0)).Trim();
						total+=21;
					}

					if(MyMacroTable[sc].LCDline1release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1release,0)).Trim();
						totalrelease+=21;
					}
				

					if(MyMacroTable[sc].LCDline2press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline2press,1)).Trim();
						total+=21;
					}
				
					if(MyMacroTable[sc].LCDline2release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline2release,1)).Trim();
						totalrelease+=21;
					}
					break;
				}  //end of switch(MyMacroTable[sc].LCDSpecialFunction)
			} //end of if(hextemp!="")
			else  //fill hex with macro
			{
				// With no keystroke macro the halves start empty. Case 1 has no entry here, so
				// both halves stay empty; rdLCDNone_CheckedChanged refuses function 1 on a key
				// without a keystroke macro.
				switch(MyMacroTable[sc].LCDSpecialFunction)
				{
				case 2:
					pressmacro = "";
					releasemacro = "";
					pressmacro = (pressmacro.Trim()+" FC 01 CF").Trim();
					total+=3;

					if(MyMacroTable[sc].LCDline1press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1press,0)).Trim();
						total+=21;
					}

					if(MyMacroTable[sc].LCDline1release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1release,0)).Trim();
						totalrelease+=21;
					}
				
					if(MyMacroTable[sc].LCDline2press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline2press,1)).Trim();
						total+=21;
					}
				
					if(MyMacroTable[sc].LCDline2release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline2release,1)).Trim();
						totalrelease+=21;
					}
					break;
				case 3:
					pressmacro = "";
					releasemacro = "";
					pressmacro = "FC 03 D0 01 01";
					total+=5;

					if(MyMacroTable[sc].LCDline1press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1press,0)).Trim();
						total+=21;
					}

					if(MyMacroTable[sc].LCDline1release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1release,0)).Trim();
						totalrelease+=21;
					}
					break;
				case 4:
					releasemacro = "";
					pressmacro = "";
					pressmacro = "FC 01 D1";
					total+=3;

					if(MyMacroTable[sc].LCDline1press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1press,0)).Trim();
						total+=21;
					}

					if(MyMacroTable[sc].LCDline1release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1release,0)).Trim();
						totalrelease+=21;
					}
				

					if(MyMacroTable[sc].LCDline2press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline2press,1)).Trim();
						total+=21;
					}
				
					if(MyMacroTable[sc].LCDline2release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline2release,1)).Trim();
						totalrelease+=21;
					}
					break;
				case 0:
					if(MyMacroTable[sc].LCDline1press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1press,0)).Trim();
						total+=21;
					}

					if(MyMacroTable[sc].LCDline1release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline1release,0)).Trim();
						totalrelease+=21;
					}
				

					if(MyMacroTable[sc].LCDline2press!="")
					{
						pressmacro = (pressmacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline2press,1)).Trim();
						total+=21;
					}
				
					if(MyMacroTable[sc].LCDline2release!="")
					{
						releasemacro = (releasemacro.Trim()+" "+AddCEMacro(MyMacroTable[sc].LCDline2release,1)).Trim();
						totalrelease+=21;
					}
					break;
				}//end of switch(MyMacroTable[sc].LCDSpecialFunction)
			}

			// With no press bytes, dropping the separator avoids a double space between the header
			// and the release bytes.
			separator = " ";
			if(pressmacro=="")
				separator = "";
			// Counts of 255 and up use the extended header, since a one-byte count of 255 would
			// read back as the FF marker. For example total=300 gives high 1 and low 44, so "FF 01
			// 2C".
			if(total>254) //larger than 254
			{
				byte low = (byte)(total);
				byte high = (byte)((total>>8));
                macro = "FF" + " " + BinToHex(high) + " " + BinToHex(low) + " " + BinToHex(((byte)totalrelease)) + " " + pressmacro + separator + releasemacro;
				macro = macro.Trim();
			}
			else
			{
				macro = BinToHex(((byte)total))+" "+BinToHex(((byte)totalrelease))+" "+pressmacro+separator+releasemacro;
				macro = macro.Trim();
			}
			// A key with nothing in either half stores an empty string, the same as an
			// unprogrammed key.
			if(macro=="00 00")
				macro = "";

			return(macro);
			
		}

		/// <summary>
		/// Redraws the LCD text preview when the press or release side is chosen.
		/// </summary>
		private void rdLCDPress_CheckedChanged(object sender, System.EventArgs e)
		{
			ShowLCDText();
		}

		private void rdLCDRelease_CheckedChanged(object sender, System.EventArgs e)
		{
			ShowLCDText();
		}

		/// <summary>
		/// Handles the LCD special-function radio buttons; each button's Tag holds the function
		/// number stored in LCDSpecialFunction.
		/// </summary>
		private void rdLCDNone_CheckedChanged(object sender, System.EventArgs e)
		{
			// dontdo is set just before code changes a radio button's Checked state; the first
			// event that follows is skipped here, and that event clears the flag.
			if(dontdo)
			{
				dontdo=false;
				return;
			}
			RadioButton m = (RadioButton)sender;
			int num = Convert.ToInt32(m.Tag.ToString());
			// Function 1 needs an existing keystroke macro. Without one, a message is shown and
			// the selection reverts to rdLCDNone, with dontdo set so that change doesn't rerun
			// this logic.
			if(num==1)				//pause
			{
				if(m.Checked)
				{
					string hexmacro = MyMacroTable[currentsc].macroj;
					if((hexmacro=="")||(hexmacro.Trim()=="00 00"))		//no keystroke macro on this key
					{
						MessageBox.Show("This special function requires that there be a keystroke macro programmed on the key. Please program this macro first.",title,MessageBoxButtons.OK);
						dontdo=true;
						rdLCDNone.Checked=true;
						return;
					}
				}
			}
			// Functions 2, 3 and 4 on a key with no keystroke macro set macrotype to 900.
			if((num==2)||(num==3)||(num==4))
			{
				if(m.Checked)
				{
					string hexmacro = MyMacroTable[currentsc].macroj;
					if((hexmacro=="")||(hexmacro.Trim()=="00 00"))		//no keystroke macro on this key
					{
						MyMacroTable[currentsc].macrotype = 900;
					}
				}			
			}
			// The new function is stored before the key icon and target view are redrawn, so both
			// show it.
			MyMacroTable[currentsc].LCDSpecialFunction = num;
			ShowIconsSingle(currentcid,currentcid);

			ShowTarget(currentcid);

		}

		/// <summary>
		/// Requests the serial number with command 0x9f and writes six reply bytes into form5's
		/// lblSN. It does nothing unless devtype and selecteddevice are both set.
		/// </summary>
		public void ReadSerialNumber()
		{
			if(devtype!=-1 && (selecteddevice!=-1))
			{
				// callNever is raised while polling and restored at the end, so the reply is read
				// here through BlockingReadData.
				bool savedcallnever = devices[selecteddevice].callNever;
				devices[selecteddevice].callNever = true;
				// The whole report is zeroed; byte 0 stays 0 and byte 1 carries the command.
				for(int a=0;a<devices[selecteddevice].WriteLength;a++)
					wData[a] = 0;
				wData[0] = 0;
				wData[1] = 0x9f;
				devices[selecteddevice].WriteData(wData);
				byte[] readbuffer;
				int count=0;

				readbuffer = null;
				readbuffer = new byte[80];
				readbuffer[1] = 0;
				int status = devices[selecteddevice].BlockingReadData(ref readbuffer,100);
				// Reading continues while reads succeed with replies to other commands (byte 2 not
				// 0x9f) or return 304. Each 304 adds 100 to count and each mismatch adds 1, so the
				// loop gives up after about ten 304 results or a thousand mismatches.
				while(((status==0) && (readbuffer[2]!=0x9f)) || (status==304))
				{
					if(status==304)
						count+=99;
					count++;
					if(count>1000)
						break;
					status=devices[selecteddevice].BlockingReadData(ref readbuffer,100);
				}

				// Bytes 3 to 8 are each formatted as decimal with "00", so 5 becomes "05". This
				// runs even if the loop gave up, showing whatever the buffer holds.
				program.form5.lblSN.Text = readbuffer[3].ToString("00")+readbuffer[4].ToString("00")+readbuffer[5].ToString("00")+readbuffer[6].ToString("00")+readbuffer[7].ToString("00")+readbuffer[8].ToString("00");
				devices[selecteddevice].callNever = savedcallnever;
			}
		}

        /// <summary>
        /// Changing tabs during a recording ends it: the button text resets, gkh is unhooked and
        /// released, and the menu is enabled again.
        /// </summary>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
		{

			if(BtnStart.Text=="Stop Recording")
			{
				BtnStart.Text = "Start Recording";

				if(gkh!=null)
				{
					gkh.unhook();
					gkh = null;
					GC.Collect();
				}
				menuStrip1.Enabled = true;
			}
		}

		/// <summary>
		/// Fills form5 and shows it modally. In KVM mode the labels come from devices[0] and the
		/// Exit KVM button is enabled; otherwise it stays disabled.
		/// </summary>
		private void deviceInfoToolStripMenuItem_Click(object sender, EventArgs e)
		{
			program.form5.btnExitKVM.Enabled = false;
			if(kvmdevice)
			{
				program.form5.lblVidPid.Text = "1523/"+devices[0].Pid.ToString()+" (KVM mode)";
				program.form5.lblFirmware.Text = "unavailable";
				program.form5.lblUnitID5.Text = "unavailable";
				program.form5.lblOEMId.Text = devices[0].Version.ToString();
				program.form5.lblsgid.Text = devices[0].SerialNumberString;
				program.form5.lblSN.Text = "unavailable";
				program.form5.btnExitKVM.Enabled = true;
			}
			// ReadSerialNumber can overwrite the "unavailable" serial text when a device is
			// selected.
			ReadSerialNumber();
			program.form5.ShowDialog();
		}

		/// <summary>
		/// Sends opcode and reads the reply's GPIO and input bit masks into gpioconfig and
		/// inputconfig, indexed by control id as tsInput_Click uses them.
		/// </summary>
		private void GetConfiguration(byte opcode)
		{
			if(selecteddevice!=-1)
			{
				bool savedcallnever = devices[selecteddevice].callNever;
				devices[selecteddevice].callNever = true;
				for(int a=0;a<devices[selecteddevice].WriteLength;a++)
					wData[a] = 0;
				wData[0] = 0;
				wData[1] = opcode;
				int status = 404;
				// The write is repeated for as long as WriteData returns 404.
				while(status==404)
					status = devices[selecteddevice].WriteData(wData);
				byte[] readbuffer;
				int count = 0;
				readbuffer = null;
				readbuffer = new byte[80];
				readbuffer[1] = 0;
				status = devices[selecteddevice].BlockingReadData(ref readbuffer,100);
				// Same polling as ReadSerialNumber, waiting for the opcode to be echoed in byte 2.
				while(((status==0) && (readbuffer[2]!=opcode)) || (status==304))
				{
					if(status==304)
						count+=99;
					count++;
					if(count>1000)
						break;
					status=devices[selecteddevice].BlockingReadData(ref readbuffer,100);
				}
				// Indices 0 to 10 start at 1 and only bits read as 0 clear them; for any other
				// opcode the arrays stay all 1.
				for(int a=0;a<11;a++)
				{
					gpioconfig[a]=1;
					inputconfig[a]=1;
				}
				switch(opcode)
				{
					// For 0xa1, the low 4 bits of byte 6 map to gpio 7 to 10 and the low 6 bits of
					// byte 7 to gpio 1 to 6. Bytes 8 and 9 use the same layout for inputs and are
					// also kept raw. For example byte 7 = 0x05 leaves gpio 1 and 3 at 1 and clears
					// 2, 4, 5 and 6.
					case 0xa1:
						
						inputconfig1 = readbuffer[8];
						inputconfig2 = readbuffer[9];

						if((readbuffer[6]&0x1)==0)
						gpioconfig[7]=0;
					if((readbuffer[6]&0x2)==0)
						gpioconfig[8]=0;
					if((readbuffer[6]&0x4)==0)
						gpioconfig[9]=0;
					if((readbuffer[6]&0x8)==0)
						gpioconfig[10]=0;
					if((readbuffer[7]&0x1)==0)
						gpioconfig[1]=0;
					if((readbuffer[7]&0x2)==0)
						gpioconfig[2]=0;
					if((readbuffer[7]&0x4)==0)
						gpioconfig[3]=0;
					if((readbuffer[7]&0x8)==0)
						gpioconfig[4]=0;
					if((readbuffer[7]&0x10)==0)
						gpioconfig[5]=0;
					if((readbuffer[7]&0x20)==0)
						gpioconfig[6]=0;
				
					if((readbuffer[8]&0x1)==0)
						inputconfig[7]=0;
					if((readbuffer[8]&0x2)==0)
						inputconfig[8]=0;
					if((readbuffer[8]&0x4)==0)
						inputconfig[9]=0;
					if((readbuffer[8]&0x8)==0)
						inputconfig[10]=0;
					if((readbuffer[9]&0x1)==0)
						inputconfig[1]=0;
					if((readbuffer[9]&0x2)==0)
						inputconfig[2]=0;
					if((readbuffer[9]&0x4)==0)
						inputconfig[3]=0;
					if((readbuffer[9]&0x8)==0)
						inputconfig[4]=0;
					if((readbuffer[9]&0x10)==0)
						inputconfig[5]=0;
					if((readbuffer[9]&0x20)==0)
						inputconfig[6]=0;
					break;
					// For 0xb6, five bits of byte 6 map to gpio 1 to 5 and byte 7 to inputs 1 to
					// 5; byte 7 is also kept in inputconfig1.
					case 0xb6:
						inputconfig1 = readbuffer[7];
						if((readbuffer[6]&0x1)==0)
							gpioconfig[1]=0;
						if((readbuffer[6]&0x2)==0)
							gpioconfig[2]=0;
						if((readbuffer[6]&0x4)==0)
							gpioconfig[3]=0;
						if((readbuffer[6]&0x8)==0)
							gpioconfig[4]=0;
						if((readbuffer[6]&0x10)==0)
							gpioconfig[5]=0;

						
						if((readbuffer[7]&0x1)==0)
							inputconfig[1]=0;
						if((readbuffer[7]&0x2)==0)
							inputconfig[2]=0;
						if((readbuffer[7]&0x4)==0)
							inputconfig[3]=0;
						if((readbuffer[7]&0x8)==0)
							inputconfig[4]=0;
						if((readbuffer[7]&0x10)==0)
							inputconfig[5]=0;
						
					
					break;
				}
					devices[selecteddevice].callNever = savedcallnever;
			}
		}

		/// <summary>
		/// Marks the current control as an input and writes the whole configuration back. The
		/// report format depends on the PID or xbloxgpioflag, and the first branch that matches
		/// returns.
		/// </summary>
		private void tsInput_Click(object sender, EventArgs e)
		{
			if(selecteddevice!=-1)
			{

				ShowIconsSingle(currentcid, lastcurrentcid);
				int PID = devices[selecteddevice].Pid;
				// For PIDs 1351 to 1354 the bits are packed in the same layout as the 0xa1 reply,
				// sent with 0xa0, then followed by an 0xa2 report with no data. With currentcid 8,
				// bit 0x02 is set in val1 and cleared in inputconfig1.
				if((PID>=1351) && (PID<=1354))	
				{
					gpioconfig[currentcid] = 1;
					inputconfig[currentcid] = 0;
			
					byte val1=0;
					byte val2=0;


					if(gpioconfig[7]==1)
						val1 |= 0x01;
					if(gpioconfig[8]==1)
						val1 |= 0x02;
					if(gpioconfig[9]==1)
						val1 |= 0x04;
					if(gpioconfig[10]==1)
						val1 |= 0x08;
					if(gpioconfig[1]==1)
						val2 |= 0x01;
					if(gpioconfig[2]==1)
						val2 |= 0x02;
					if(gpioconfig[3]==1)
						val2 |= 0x04;
					if(gpioconfig[4]==1)
						val2 |= 0x08;
					if(gpioconfig[5]==1)
						val2 |= 0x10;
					if(gpioconfig[6]==1)
						val2 |= 0x20;

					// inputconfig1 and inputconfig2 are rebuilt from the arrays, replacing the raw
					// bytes GetConfiguration stored.
					inputconfig1 = 0;
					inputconfig2 = 0;

					if(inputconfig[7]==1)
						inputconfig1 |= 0x01;
					if(inputconfig[8]==1)
						inputconfig1 |= 0x02;
                        if (inputconfig[9] == 1)
                            inputconfig1 |= 0x04;
					if(inputconfig[10]==1)
                            inputconfig1 |= 0x08;
                        if (inputconfig[1] == 1)
                            inputconfig2 |= 0x01;
					if(inputconfig[2]==1)
						inputconfig2 |= 0x02;
					if(inputconfig[3]==1)
						inputconfig2 |= 0x04;
					if(inputconfig[4]==1)
						inputconfig2 |= 0x08;
					if(inputconfig[5]==1)
						inputconfig2 |= 0x10;
					if(inputconfig[6]==1)
						inputconfig2 |= 0x20;

					for(int a=0;a<devices[selecteddevice].WriteLength;a++)
						wData[a] = 0;
					wData[0] = 0;
					wData[1] = 0xa0;
					wData[2] = val1;
					wData[3] = val2;
					wData[4] = inputconfig1;
					wData[5] = inputconfig2;
					int status = 404;
					while(status==404)
						status=devices[selecteddevice].WriteData(wData);

					for(int a=0;a<devices[selecteddevice].WriteLength;a++)
						wData[a] = 0;
					wData[0] = 0;
					wData[1] = 0xa2;
					status = 404;
					while(status==404)
						status=devices[selecteddevice].WriteData(wData);
					return;
				}
				// PID 1456 uses the five-bit layout of the 0xb6 reply, sent with 0xa6 and then
				// 0xb7.
				if(PID==1456)
				{
					gpioconfig[currentcid] = 1;
					inputconfig[currentcid] = 0;
			
					byte val1=0;

					if(gpioconfig[1]==1)
						val1 |= 0x01;
					if(gpioconfig[2]==1)
						val1 |= 0x02;
					if(gpioconfig[3]==1)
						val1 |= 0x04;
					if(gpioconfig[4]==1)
						val1 |= 0x08;
					if(gpioconfig[5]==1)
						val1 |= 0x10;

					inputconfig1 = 0;

					if(inputconfig[1]==1)
						inputconfig1 |= 0x01;
					if(inputconfig[2]==1)
						inputconfig1 |= 0x02;
					if(inputconfig[3]==1)
						inputconfig1 |= 0x04;
					if(inputconfig[4]==1)
						inputconfig1 |= 0x08;
					if(inputconfig[5]==1)
						inputconfig1 |= 0x10;


					for(int a=0;a<devices[selecteddevice].WriteLength;a++)
						wData[a] = 0;
					wData[0] = 0;
					wData[1] = 0xa6;
					wData[2] = val1;
					wData[3] = inputconfig1;
					int status = 404;
					while(status==404)
						status=devices[selecteddevice].WriteData(wData);

					for(int a=0;a<devices[selecteddevice].WriteLength;a++)
						wData[a] = 0;
					wData[0] = 0;
					wData[1] = 0xb7;
					status = 404;
					while(status==404)
						status=devices[selecteddevice].WriteData(wData);
					return;
				}
				// currentcid is looked up in xbloxcids; the index stays 0 when no entry matches,
				// and the last match wins.
				if(xbloxgpioflag)
				{
					int number=0;
					for(int a=0;a<4;a++)
					{
						if(xbloxcids[a]==currentcid)
							number=a;
					}
					xbloxgpioconfig[number]=1;
					xbloxinputconfig[number]=0;

					byte temp1,temp2;
					temp1 = 0;
					temp2 = 0;
					// Both masks use only the low nibble, one bit per xbloxcids entry, and are
					// sent with 0x93, followed by an 0x94 report.
					if(xbloxgpioconfig[0]==1)
						temp1 |=0x01;
					if(xbloxgpioconfig[1]==1)
						temp1 |=0x02;
					if(xbloxgpioconfig[2]==1)
						temp1 |=0x04;
					if(xbloxgpioconfig[3]==1)
						temp1 |=0x08;
					if(xbloxinputconfig[0]==1)
						temp2 |=0x01;
					if(xbloxinputconfig[1]==1)
						temp2 |=0x02;
					if(xbloxinputconfig[2]==1)
						temp2 |=0x04;
					if(xbloxinputconfig[3]==1)
						temp2 |=0x08;

					for(int a=0;a<devices[selecteddevice].WriteLength;a++)
						wData[a] = 0;
					wData[0] = 0;
					wData[1] = 0x93;
					wData[2] = temp1;
					wData[3] = temp2;
					int status = 404;
					while(status==404)
						status=devices[selecteddevice].WriteData(wData);

					for(int a=0;a<devices[selecteddevice].WriteLength;a++)
						wData[a] = 0;
					wData[0] = 0;
					wData[1] = 0x94;
					status = 404;
					while(status==404)
						status=devices[selecteddevice].WriteData(wData);
				}
			}
		}
	}


}
